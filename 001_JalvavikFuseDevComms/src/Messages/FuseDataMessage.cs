using System;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class FuseDataMessage : DeviceMessage
    {
        public FuseDataMessage(byte[] bytes)
            : base(bytes)
        {
        }

        public FuseDataMessage(byte messageId)
            : base(messageId)
        {
        }

        public bool IsEndOfData
        {
            get { return MessageId == 23; }
        }

        public bool IsStartOfData
        {
            get { return MessageId == 21; }
        }

        public bool DataIsMissing
        {
            get { return RawBytes[2] == Convert.ToByte(true); }
            set { RawBytes[2] = Convert.ToByte(value); }
        }
    }
}
