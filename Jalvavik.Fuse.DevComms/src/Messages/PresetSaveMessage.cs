/*
 * Builds an acknowledged save request for a preset, carrying its number and a name of up to 32
 * bytes.
 */
using System;
using System.Linq;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
	public class PresetSaveMessage : DeviceMessage
	{
		public PresetSaveMessage() : base((byte)MESSAGE_TYPE.PRESET_SAVE)
		{
			Flags = HIDConstants.HID_FLAG_SINGLE_MESSAGE_WITH_ACK;
		}

		public UInt16 PresetNumber
		{
			get
			{
				// Byte 2 is the low byte here, unlike the preset info message, so bytes 0x02, 0x01
				// give 258.
				return (UInt16)((RawBytes[2]) + (RawBytes[3] << 8));
			}

			set
			{
				RawBytes[2] = ByteMacros.HIDBYTES_UNPACK(value, 0);
				RawBytes[3] = ByteMacros.HIDBYTES_UNPACK(value, 1);
			}
		}

		public String PresetName
		{
			get
			{
				return new String(RawBytes.Skip(4).Take(32).TakeWhile(b => b != 0).Select(b => Convert.ToChar(b)).ToArray());
			}

			set
			{
				// Characters above 0xFF are written as '?'.
				byte[] valueBytes = value.ToCharArray().Take(32).Select(c => (byte)(c > 0xFF ? '?' : c)).ToArray();
				Array.Copy(valueBytes, 0, RawBytes, 4, valueBytes.Length);
			}
		}
	}
}
