/*
 * Carries a knob position change: a KnobPosition in byte 2 and the current knob index in byte 3.
 * It is sent as a command that does not ask for an acknowledgement, or read from a received
 * packet.
 */
using System;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class KnobPositionMessage : DeviceMessage
    {
        public KnobPositionMessage(byte[] deviceMsg)
            : base(deviceMsg)
        {
        }

        public KnobPositionMessage()
            : base(HIDConstants.HID_CMD_KNOB_POSITION)
        {
            Flags = HIDConstants.HID_FLAG_ISCMD;
        }

        /// <summary>
        /// Index of a new knob position. 
        /// </summary>
        public KnobPosition PositionIndex
        {
            get { return (KnobPosition) RawBytes[2]; }
            // The cast keeps only the low 8 bits of the enum value.
            set { RawBytes[2] = (byte) value; }
        }

        /// <summary>
        /// Current knob index
        /// </summary>
        public byte KnobIndex
        {
            get { return RawBytes[3]; }
            set { RawBytes[3] = value; }
        }
    }
}
