/*
 * Builds the SET_PRESET command carrying an amp slot number in byte 2, with flags to set and to
 * report both success and failure.
 */
using System;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class PresetLoadMessage : DeviceMessage
    {
        public PresetLoadMessage(int ampSlot)
            : base((byte)FuseMessages.DeviceCommands.SET_PRESET)
        {
            this.Flags = (byte)FuseMessages.MessageFlags.SET_FLAG | (byte)FuseMessages.MessageFlags.SHOW_SUCCESS_FLAG | (byte)FuseMessages.MessageFlags.SHOW_FAILURE_FLAG;
            // Convert.ToByte throws OverflowException for a slot outside 0 to 255. The setter is
            // private, so the slot is fixed once the message is constructed.
            this.AmpSlot = Convert.ToByte(ampSlot);
        }

        public byte AmpSlot
        {
            get
            {
                return this.RawBytes[2];
            }
            private set
            {
                this.RawBytes[2] = value;
            }
        }
    }
}
