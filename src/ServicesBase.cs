namespace DALDAVAN.Services
{
    using NHibernate;

    /// <summary>
    /// Base of the services that edit and list one kind of entity.
    /// </summary>
    public abstract class ServicesBase<T> where T : class
    {
        public ISession Session { get; set; }

        public abstract void Update(T model);

        public abstract object[] List(int first, int pageSize, out int? totalRecords, string key);
    }

    /// <summary>
    /// Base of the services over a document's information row (TInfo) and its stored file (TFile).
    /// </summary>
    public abstract class DocServicesBase<TInfo, TFile> where TInfo : class where TFile : class
    {
        public ISession Session { get; set; }
    }
}
