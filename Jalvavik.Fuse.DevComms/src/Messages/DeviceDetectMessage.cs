/*
 * Builds the device-detect command, an otherwise empty packet sent as a single message that asks
 * for an acknowledgement.
 */
using System;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class DeviceDetectMessage : DeviceMessage
    {
        public DeviceDetectMessage()
            : base(HIDConstants.HID_CMD_DEVICE_DETECT)
        {            
            Flags = HIDConstants.HID_FLAG_SINGLE_MESSAGE_WITH_ACK;   //isAckRequired | IsEnd | IsStart                                  
        }
    }
}
