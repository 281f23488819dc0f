/*
 * Event arguments that hold a message; the generic form also exposes it typed, and both of its
 * properties refer to the same object.
 */
using System;

namespace Jalvavik.Fuse.Messages
{
    public class MessageEventArgs : EventArgs
    {
        public BaseMessage BaseMessage { get; private set; }

        /// <summary>
        /// Stores the reference as given, null included; the private setter leaves the constructor
        /// as the only place it is set.
        /// </summary>
        public MessageEventArgs( BaseMessage message )
        {
            this.BaseMessage = message;
        }
    }

    public class MessageEventArgs<T> : MessageEventArgs where T : BaseMessage
    {
        public T Message { get; private set; }

        public MessageEventArgs( T message ) : base( message )
        {
            this.Message = message;
        }
    }
}
