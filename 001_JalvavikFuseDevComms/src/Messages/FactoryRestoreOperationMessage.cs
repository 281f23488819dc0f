using System;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class FactoryRestoreOperationMessage : DeviceMessage
    {
        public FactoryRestoreOperationMessage() : base(34)
        {
            Flags = 1 | 2 | 64 | 128;
        }
    }
}
