/*
 * A message is kept as two rows, one received by the addressee and one sent by the sender. Each
 * side can therefore read, count and delete its own copy.
 */
namespace DALDAVAN.Models
{
    using System;

    public enum MessageType
    {
        /// <summary>
        /// Notifications carry this type and come from the sender name System, as the message tests
        /// expect.
        /// </summary>
        Notification
    }

    public class MessageReceived
    {
        public virtual Guid Id { get; set; }
        public virtual string Subject { get; set; }
        public virtual string Content { get; set; }
        public virtual string ToName { get; set; }
        public virtual string FromName { get; set; }
        public virtual MessageType Type { get; set; }
        public virtual DateTime Date { get; set; }
        public virtual bool HasRead { get; set; }
    }

    public class MessageSent
    {
        public virtual Guid Id { get; set; }
        public virtual string Subject { get; set; }
        public virtual string Content { get; set; }
        public virtual string ToName { get; set; }
        public virtual string FromName { get; set; }
        public virtual DateTime Date { get; set; }
        public virtual bool HasRead { get; set; }
    }
}
