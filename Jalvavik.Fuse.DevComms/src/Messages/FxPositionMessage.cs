/*
 * Reports or sets fx module positions, one byte each for PosStomp, PosMod, PosDly and PosRvb in
 * bytes 2 to 5. The outgoing form is one acknowledged packet, and the byte-array form wraps a
 * received one.
 */
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
    /// <summary>
    /// Represents fx module position message
    /// </summary>
    public class FxPositionMessage : DeviceMessage
    {
        public FxPositionMessage()
            : base(HIDConstants.HID_CMD_FX_POSITION)
        {
            Flags = HIDConstants.HID_FLAG_SINGLE_MESSAGE_WITH_ACK;   //isAckRequired | IsEnd | IsStart                       
        }

        public FxPositionMessage(byte[] bytes) : base(bytes)
        {
        }

        /// <summary>
        /// The payload starts at byte 2, after the id and flags in bytes 0 and 1.
        /// </summary>
        public byte PosStomp
        {
            get { return RawBytes[2]; }
            set { RawBytes[2] = value; }
        }

        public byte PosMod
        {
            get { return RawBytes[3]; }
            set { RawBytes[3] = value; }
        }

        public byte PosDly
        {
            get { return RawBytes[4]; }
            set { RawBytes[4] = value; }
        }

        public byte PosRvb
        {
            get { return RawBytes[5]; }
            set { RawBytes[5] = value; }
        }
    }
}
