/*
 * Reads the device's media state report: the phrase-sampler state from byte 2 and a playing flag
 * from byte 3.
 */
using System;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class MediaStateMessage : DeviceMessage
    {
        public MediaStateMessage(byte[] message)
            : base(message)
        {            
        }

        public PhraseSamplerState PhraseSamplerState
        {
            get
            {                
                return (PhraseSamplerState) RawBytes[2];
            }
        }

        public bool IsMediaPlaying
        {
            get
            {
                // Any nonzero byte means playing.
                return Convert.ToBoolean(RawBytes[3]);
            }
        }
    }
}
