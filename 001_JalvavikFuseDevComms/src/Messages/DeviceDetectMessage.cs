using System;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class DeviceDetectMessage : DeviceMessage
    {
        public DeviceDetectMessage()
            : base(0)
        {            
            Flags = 1 | 2 | 64 | 128;   //isAckRequired | IsEnd | IsStart                                  
        }
    }
}
