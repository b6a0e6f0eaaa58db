/*
 * Exception whose message names a message type and a reason through one fixed template; the second
 * constructor also keeps the causing exception as InnerException.
 */
using System;

namespace GalsaNia.Core.Messages
{
    public class MessengerSubscriptionException : Exception
    {
        /// <summary>
        /// {0} receives the Type, printed through its ToString, and {1} the reason text.
        /// </summary>
        private const string ERROR_TEXT = "Unable to add subscription for {0} : {1}";

        public MessengerSubscriptionException( Type messageType, string reason )
            : base( String.Format( ERROR_TEXT, messageType, reason ) )
        {
        }

        public MessengerSubscriptionException(Type messageType, string reason, Exception innerException)
            : base(String.Format(ERROR_TEXT, messageType, reason), innerException)
        {
        }
    }
}
