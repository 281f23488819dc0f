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
            : base(0x1F) //DEVICE_MODE
        {
            Flags = 1;
        }

        /// <summary>
        /// Index of a new device mode
        /// </summary>
        public DeviceModeEnum DeviceModeIndex
        {
            get { return (DeviceModeEnum) RawBytes[2]; }
            set { RawBytes[2] = Convert.ToByte(value); }
        }
    }
}
