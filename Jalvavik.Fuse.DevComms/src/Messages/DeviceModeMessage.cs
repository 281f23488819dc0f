/*
 * Carries a device-mode change. The outgoing form is a command with the new mode in byte 2, and
 * the byte-array form reads a received one.
 */
using System;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class DeviceModeMessage : DeviceMessage
    {
        public DeviceModeMessage(byte[] message)
            : base(message)
        {
        }

        public DeviceModeMessage()
            : base(HIDConstants.HID_CMD_CHANGE_DEVICE_MODE)
        {
            Flags = HIDConstants.HID_FLAG_ISCMD;
        }

        /// <summary>
        /// Index of a new device mode
        /// </summary>
        public DeviceModeEnum DeviceModeIndex
        {
            get { return (DeviceModeEnum) RawBytes[2]; }
            // Convert.ToByte throws OverflowException if the enum value does not fit in a byte.
            set { RawBytes[2] = Convert.ToByte(value); }
        }
    }
}
