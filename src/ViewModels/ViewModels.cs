/*
 * String-only carriers between the web pages and the services. The message tests read dates back
 * as text that DateTime.Parse accepts, and SendMessageModel holds the same four values as
 * SendMessage's string overload.
 */
namespace DALDAVAN.ViewModels
{
    public class SendMessageModel
    {
        public string To { get; set; }
        public string From { get; set; }
        public string Subject { get; set; }
        public string Content { get; set; }
    }

    public class MessageSentForRead
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Content { get; set; }
        public string Date { get; set; }
    }

    public class MessageReceivedForRead
    {
        public string From { get; set; }
        public string Subject { get; set; }
        public string Content { get; set; }
        public string Date { get; set; }
    }

    public class PersonInfoCreateUpdateModel
    {
        public string Name { get; set; }
        public string Gender { get; set; }
        /// <summary>
        /// Text here, unlike the nullable DateTime that PersonInfo stores.
        /// </summary>
        public string BirthDay { get; set; }
        public string HighestDegree { get; set; }
        public string Major { get; set; }
        public string Occupation { get; set; }
        public string TechnicalTitle { get; set; }
    }
}
