/*
 * Base for each HID packet type here. The whole packet lives in RawBytes: the message id is in
 * byte 0, the flags in byte 1, and the type-specific payload follows. Subclass properties read and
 * write payload bytes directly, and the flag properties test or change single bits of byte 1.
 */
using System;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public abstract class DeviceMessage
    {
        /// <summary>Message id and flags come before the payload.</summary>
        protected const int HEADER_SIZE = 2;

        public DeviceMessage(byte[] bytes)
        {
            // The array is kept by reference, not copied, so property writes change the caller's
            // buffer.
            RawBytes = bytes;
        }
       
        public DeviceMessage(byte messageId)
        {
            // A new packet is zero-filled at full packet size, so any payload field not set reads
            // as zero.
            RawBytes = new byte[HIDConstants.HID_MAX_PACKET_SIZE];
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
            get { return isFlagSet(HIDConstants.HID_FLAG_SOP); }
            set { setFlag(HIDConstants.HID_FLAG_SOP, value); }
        }

        public bool IsEndOfPacket
        {
            get { return isFlagSet(HIDConstants.HID_FLAG_EOP); }
            set { setFlag(HIDConstants.HID_FLAG_EOP, value); }
        }

        public bool IsAckRequired
        {
            get { return isFlagSet(HIDConstants.HID_FLAG_DOACK); }
            set { setFlag(HIDConstants.HID_FLAG_DOACK, value); }
        }

        public bool IsSecondaryResponseRequired
        {
            get { return isFlagSet(HIDConstants.HID_FLAG_2NDRSP); }
            set { setFlag(HIDConstants.HID_FLAG_2NDRSP, value); }
        }

        public override string ToString()
        {
            return base.ToString();
        }

        private bool isFlagSet(byte flag)
        {
            return (Flags & flag) > 0;
        }

        private void setFlag(byte flag, bool set)
        {
            if (set) Flags |= flag;
            else Flags &= (byte)(flag ^ 0xff);
        }
    }
}
