namespace Jalvavik.Fuse.DevComms.Messages
{
    public class FileEndMessage:FuseDataMessage
    {
        public FileEndMessage() : base(23)
        {
            Flags = 1 | 2 | 64 | 128;   //acked                        
        }
    }
}
