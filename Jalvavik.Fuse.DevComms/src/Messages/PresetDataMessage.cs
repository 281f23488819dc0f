/*
 * Provides the header shared by the preset data messages: a DESIRED_PRESET command with SET_FLAG
 * by default, the data type at byte 2 and the control id at byte 3. After that come a
 * little-endian position at bytes 4 and 5, the current and modified flags at bytes 6 and 7, and a
 * 48-byte name from byte 16. Subclasses store their own fields from byte 16 onward, in the same
 * bytes the name uses.
 */
using System;
using System.Linq;

using Jalvavik.Fuse.GeneralUtil;
using NLog;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class PresetDataMessage : DeviceMessage
    {
        private static Logger _logger = LogManager.GetCurrentClassLogger();

        public PresetDataMessage(byte[] message)
            :base(message)
        {
        }

        public PresetDataMessage()
            : base((byte)FuseMessages.DeviceCommands.DESIRED_PRESET)
        {
            this.Flags = (byte)FuseMessages.MessageFlags.SET_FLAG;
        }

        public Jalvavik.Fuse.GeneralUtil.PresetDataType DataType
        {
            get
            {
                return (Jalvavik.Fuse.GeneralUtil.PresetDataType)this.RawBytes[2];
            }
            set
            {
                this.RawBytes[2] = Convert.ToByte(value);
            }
        }

        public Jalvavik.Fuse.GeneralUtil.ControlID ID
        {
            get
            {
                return (Jalvavik.Fuse.GeneralUtil.ControlID)this.RawBytes[3];
            }
            set
            {
                this.RawBytes[3] = Convert.ToByte(value);
            }
        }

        public ushort Position
        {
            get
            {
                // Byte 4 is the low byte, so bytes 0x2C and 0x01 read as 300.
                return (ushort)(this.RawBytes[4] + (this.RawBytes[5] << 8));
            }
            set
            {
                this.RawBytes[4] = GeneralUtil.ByteMacros.HIDBYTES_UNPACK(value, 0);
                this.RawBytes[5] = GeneralUtil.ByteMacros.HIDBYTES_UNPACK(value, 1);
            }
        }

        public bool IsCurrent
        {
            get
            {
                return Convert.ToBoolean(this.RawBytes[6]);
            }
            set
            {
                this.RawBytes[6] = Convert.ToByte(value);
            }
        }

        public bool IsModified
        {
            get
            {
                return Convert.ToBoolean(this.RawBytes[7]);
            }
            set
            {
                this.RawBytes[7] = Convert.ToByte(value);
            }
        }

        //RawBytes[8] - RawBytes[15] is reserved
        public string Name
        {
            get
            {
                // Reads up to 48 bytes, stops at the first zero byte, turns each byte into the
                // char with that code and trims trailing spaces. For example, "Clean" followed by
                // two spaces and then zeros reads as "Clean".
                string s = new string(this.RawBytes.Skip(16).Take(48)
                    .TakeWhile<byte>(b => (b != 0x00)).Select<byte, char>(b => Convert.ToChar(b)).ToArray<char>());

                return s.TrimEnd(' ');
            }
            set
            {
                // Keeps at most 48 chars and zeroes the whole 48-byte field first, so a shorter
                // name leaves no old bytes behind. Chars above 0xFF are stored as '?'.
                char[] c = value.ToCharArray().Take(48).ToArray();

                Array.Clear(this.RawBytes, 16, 48);
                for (int i = 0; i < c.Length; ++i)
                {
                    this.RawBytes[16 + i] = (byte)(c[i] > 0xFF ? '?' : c[i]);
                }
            }
        }

        public bool IsPresetRelated
        {
            get
            {
                // True when the control id byte is zero.
                return (this.RawBytes[3] == 0);
            }
        }

        

    }
}
