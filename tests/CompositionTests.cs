/*
 * Composes the example's container and asks it for five service contracts. GetExportedValue throws
 * unless exactly one export matches, so a missing or duplicated export fails the test.
 */
namespace DALDAVAN.Tests
{
    using DALDAVAN.Example;
    using DALDAVAN.IServices;
    using Xunit;

    public class CompositionTests
    {
        [Fact]
        public void EveryExportedContractIsComposed()
        {
            using (var container = Program.Compose())
            {
                Assert.NotNull(container.GetExportedValue<IAwardServices>());
                Assert.NotNull(container.GetExportedValue<IMembershipServices>());
                Assert.NotNull(container.GetExportedValue<IPersonServices>());
                Assert.NotNull(container.GetExportedValue<IReportServices>());
                Assert.NotNull(container.GetExportedValue<ISearchServices>());
            }
        }
    }
}
