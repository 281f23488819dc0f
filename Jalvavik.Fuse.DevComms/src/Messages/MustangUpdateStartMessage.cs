/*
 * Builds the FIRMWARE_UPGRADE_BEGIN command with the set and success flags. Each version field is
 * a view over RawBytes: major at byte 2, minor at byte 3, build as a little-endian pair at bytes 4
 * and 5, build date from byte 4 and version info from byte 20. Each getter copies the bytes out
 * and each setter writes them in place.
 */
using System;
using System.Linq;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class MustangUpdateStartMessage : DeviceMessage
    {
        public MustangUpdateStartMessage()
            :base((byte)FuseMessages.DeviceCommands.FIRMWARE_UPGRADE_BEGIN)
        {
            this.Flags = (byte)FuseMessages.MessageFlags.SET_FLAG | (byte)FuseMessages.MessageFlags.SHOW_SUCCESS_FLAG;
        }

        public byte VersionMajor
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

        public byte VersionMinor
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

        public ushort VersionBuild
        {
            get
            {
                // Byte 4 is the low byte and byte 5 the high byte, so bytes 0x34 and 0x12 read as
                // 0x1234.
                return (ushort)(this.RawBytes[4] + (this.RawBytes[5] << 8));
            }
            set
            {
                this.RawBytes[4] = GeneralUtil.ByteMacros.HIDBYTES_UNPACK(value, 0);
                this.RawBytes[5] = GeneralUtil.ByteMacros.HIDBYTES_UNPACK(value, 1);
            }
        }

        public byte[] BuildDate
        {
            get
            {
                return this.RawBytes.Skip(4).Take(GeneralUtil.HIDConstants.HID_COMM_BUILDDATE_LEN).ToArray();
            }
            set
            {
                // Writes one byte per input element starting at byte 4. Elements at or past
                // HID_COMM_BUILDDATE_LEN are written as zero rather than copied, so the number of
                // bytes written follows the input length.
                for(int i=0;i<value.Length;i++)
                {
                    if(i<GeneralUtil.HIDConstants.HID_COMM_BUILDDATE_LEN)
                    {
                        this.RawBytes[4+i] = value[i];
                    }
                    else
                    {
                        this.RawBytes[4+i] = 0;
                    }
                }                
            }
        }

        public byte[] VersionInfo
        {
            get
            {
                // Returns up to HID_COMM_VERSION_INFO_LEN bytes starting at byte 20. The setter
                // copies the input at its full length from byte 20.
                return this.RawBytes.Skip(20).Take(GeneralUtil.HIDConstants.HID_COMM_VERSION_INFO_LEN).ToArray();
            }
            set
            {
                for (int i = 0; i < value.Length; ++i)
                {
                    if (i < value.Length)
                    {
                        this.RawBytes[20 + i] = value[i];
                    }
                    else
                    {
                        this.RawBytes[20 + i] = 0;
                    }                    
                }
            }
        }
    }
}
