/*
 * Builds the factory-restore command as a single acknowledged packet with no payload;
 * HandshakeMessage recognises its reply.
 */
using System;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class FactoryRestoreOperationMessage : DeviceMessage
    {
        public FactoryRestoreOperationMessage() : base(HIDConstants.HID_CMD_FACTORY_RESTORE)
        {
            Flags = HIDConstants.HID_FLAG_SINGLE_MESSAGE_WITH_ACK;
        }
    }
}
