using System;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public abstract class DeviceMessage
    {
        /// <summary>Message id and flags come before the payload.</summary>
        protected const int HEADER_SIZE = 2;

        public DeviceMessage(byte[] bytes)
        {
            RawBytes = bytes;
        }
       
        public DeviceMessage(byte messageId)
        {
            RawBytes = new byte[64];
            MessageId = messageId;
        }

        public byte[] RawBytes { get; private set; }

        public byte MessageId
        {
            get { return RawBytes[0]; }
            private set { RawBytes[0] = value; }
        }

        public byte Flags
        {
            get { return RawBytes[1]; }
            set { RawBytes[1] = value; }
        }

        public bool IsStartOfPacket
        {
            get { return isFlagSet(0x40); }
            set { setFlag(0x40, value); }
        }

        public bool IsEndOfPacket
        {
            get { return isFlagSet(0x80); }
            set { setFlag(0x80, value); }
        }

        public bool IsAckRequired
        {
            get { return isFlagSet(0x02); }
            set { setFlag(0x02, value); }
        }

        public bool IsSecondaryResponseRequired
        {
            get { return isFlagSet(0x04); }
            set { setFlag(0x04, value); }
        }

        public override string ToString()
        {
            return base.ToString();
        }

        private bool isFlagSet(byte flag)
        {
            var tmp = Flags & flag;
            return tmp > 0 ? true : false;
        }

        private void setFlag(byte flag, bool set)
        {
            if (set) Flags |= flag;
            else Flags &= (byte)(flag ^ 0xff);
        }
    }
}
