/*
 * Sends one phrase-sampler button press as a single acknowledged packet, with the button value in
 * byte 2.
 */
using System;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class MediaControlMessage : DeviceMessage
    {
        public MediaControlMessage()
            : base(HIDConstants.HID_CMD_MEDIA_CONTROL)
        {
            Flags = HIDConstants.HID_FLAG_SINGLE_MESSAGE_WITH_ACK;
        }

        public PhraseSamplerButton Button
        {
            get { return (PhraseSamplerButton) RawBytes[2]; }
            set { RawBytes[2] = (byte)value; }
        }
    }
}
