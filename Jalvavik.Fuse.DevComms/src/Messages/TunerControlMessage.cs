/*
 * Builds or parses a tuner command holding on, snap-to and mute switches in bytes 2 to 4.
 */
using System;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
	public class TunerControlMessage : DeviceMessage
	{
		public TunerControlMessage( byte[] deviceMsg )
			: base( deviceMsg )
		{
		}

		public TunerControlMessage()
			: base( (byte) MESSAGE_TYPE.TUNER_CONTROL )
		{
			// Marked as a command without the acknowledge flag.
			Flags = HIDConstants.HID_FLAG_ISCMD;
		}

		public Boolean IsTunerOn
		{
			// Any nonzero byte reads as true, and the setters write 1 or 0.
			get { return Convert.ToBoolean( RawBytes[2] ); }
			set { RawBytes[2] = Convert.ToByte( value ); }
		}

		public Boolean SnapToState
		{
			get { return Convert.ToBoolean( RawBytes[3] ); }
			set { RawBytes[3] = Convert.ToByte( value ); }
		}

		public Boolean IsMuted
		{
			get { return Convert.ToBoolean( RawBytes[4] ); }
			set { RawBytes[4] = Convert.ToByte( value ); }
		}
	}
}
