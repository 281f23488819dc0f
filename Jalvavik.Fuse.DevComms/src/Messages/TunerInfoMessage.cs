/*
 * Reads the detected tone after the header and a signed tuning offset from byte 3.
 */
using System;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
	public class TunerInfoMessage : DeviceMessage
	{
		public TunerInfoMessage( byte[] message )
			: base( message )
		{
		}

		public Tone Tone 
		{
			get { return (Tone) RawBytes[HEADER_SIZE]; }
		}

		public SByte Offset 
		{
			// For example, 0xFE reads as -2.
			get { return (SByte) RawBytes[3]; }
		}
	}
}
