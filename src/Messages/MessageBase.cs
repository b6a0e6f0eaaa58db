/*
 * Base for messages, holding the sender object that is fixed when the message is built.
 */
namespace GalsaNia.Core.Messages
{
    public abstract class MessageBase
    {
        public readonly object Sender;

        protected MessageBase(object sender)
        {
            Sender = sender;
        }
    }
}
