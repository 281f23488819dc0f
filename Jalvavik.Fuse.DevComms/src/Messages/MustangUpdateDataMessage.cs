/*
 * Wraps one packet of a firmware upgrade as a DATA_TO_DEVICE command with the set and success
 * flags. The packet number, size and payload are read and written directly in RawBytes, at byte 2,
 * byte 3 and from byte 4 onward.
 */
using System;
using System.Linq;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class MustangUpdateDataMessage : DeviceMessage
    {
        public MustangUpdateDataMessage()
            : base((byte)FuseMessages.DeviceCommands.DATA_TO_DEVICE)
        {
            this.Flags = (byte)FuseMessages.MessageFlags.SET_FLAG | (byte)FuseMessages.MessageFlags.SHOW_SUCCESS_FLAG;
        }
                
        public byte PacketNumber
        {
            get
            {
                return this.RawBytes[2];
            }
            set
            {
                this.RawBytes[2] = value;
            }
        }

        public byte PacketSize
        {
            get
            {
                return this.RawBytes[3];
            }
            set
            {
                this.RawBytes[3] = value;
            }
        }

        public byte[] PacketData
        {
            get
            {
                return this.RawBytes.Skip(4).Take(56).ToArray();
            }
            set
            {
                // Copies every byte of the given array starting at byte 4, while the getter reads
                // back up to 56 bytes. A shorter payload therefore leaves the earlier tail bytes
                // in place.
                Array.Copy(value, 0, this.RawBytes, 4, value.Length);
            }
        }
    }
}
