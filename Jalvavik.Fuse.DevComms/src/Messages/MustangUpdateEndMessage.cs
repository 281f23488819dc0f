/*
 * Builds the FIRMWARE_UPGRADE_END command with the set and success flags and no other fields.
 */
using System;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class MustangUpdateEndMessage : DeviceMessage
    {
        public MustangUpdateEndMessage()
            : base((byte)FuseMessages.DeviceCommands.FIRMWARE_UPGRADE_END)
        {
            this.Flags = (byte)FuseMessages.MessageFlags.SET_FLAG | (byte)FuseMessages.MessageFlags.SHOW_SUCCESS_FLAG;
        }        
    }
}
