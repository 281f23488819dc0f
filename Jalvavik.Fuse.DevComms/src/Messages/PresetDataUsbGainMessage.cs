/*
 * Carries a USB audio gain preset value as one byte at offset 16. It is either parsed from
 * received bytes or built as an acknowledged command.
 */
using System;

namespace Jalvavik.Fuse.DevComms.Messages
{
	public class PresetDataUsbGainMessage : PresetDataMessage
	{
		public PresetDataUsbGainMessage( byte[] bytes )
			: base( bytes )
		{
		}

		public PresetDataUsbGainMessage()
		{
			Flags = GeneralUtil.HIDConstants.HID_FLAG_ISCMD | GeneralUtil.HIDConstants.HID_FLAG_DOACK;
			DataType = GeneralUtil.PresetDataType.UsbAudio;
			ID = GeneralUtil.ControlID.GENERIC_1X;
			IsCurrent = true;
			IsModified = true;
		}

		public Byte UsbGain
		{
			get { return RawBytes[16]; }
			set { RawBytes[16] = value; }
		}
	}
}
