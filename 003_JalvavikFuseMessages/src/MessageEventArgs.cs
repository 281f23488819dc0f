namespace Jalvavik.Fuse.Messages
{
    public class MessageEventArgs<T> : MessageEventArgs where T : BaseMessage
    {
        public T Message { get; private set; }

        public MessageEventArgs( T message ) : base( message )
        {
            this.Message = message;
        }
    }
}
