using System;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class MediaControlMessage : DeviceMessage
    {
        public MediaControlMessage()
            : base(16)
        {
            Flags = 1 | 2 | 64 | 128;
        }

        public PhraseSamplerButton Button
        {
            get { return (PhraseSamplerButton) RawBytes[2]; }
            set { RawBytes[2] = (byte)value; }
        }
    }
}
