/*
 * Carries a firmware version: major and minor bytes, a zero-padded build date from byte 4, and a
 * little-endian build number at bytes 20 and 21. ToString formats these as text.
 */
using System;
using System.Linq;
using System.Text;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
	public class VersionRequestResponseMessage : DeviceMessage
	{
		public VersionRequestResponseMessage()
			: base( (byte)MESSAGE_TYPE.VERSION_RESP )
		{
			Flags = HIDConstants.HID_FLAG_ISCMD | HIDConstants.HID_FLAG_DOACK;
		}
		
		public VersionRequestResponseMessage( byte[] message )
			: base( message )
		{
		}

		public Byte VersionMajor
		{
			get { return RawBytes[2]; }
			set
			{
				RawBytes[2] = value;
			}
		}

		public Byte VersionMinor
		{
			get { return RawBytes[3]; }
			set { RawBytes[3] = value; }
		}

		public Byte[] BuildDate
		{
			get { return RawBytes.Skip( 4 ).Take( HIDConstants.HID_COMM_BUILDDATE_LEN ).ToArray(); }
			set 
			{ 
				// Copies up to the fixed length and fills the rest with zeros, so longer input is
				// cut off.
				for( int i = 0; i < HIDConstants.HID_COMM_BUILDDATE_LEN; i++ )
				{
					if( i < value.Length )
					{
						RawBytes[i + 4] = value[i];
					}
					else
					{
						RawBytes[i + 4] = 0; 
					}
				}
			}
		}

		public UInt16 VersionBuild
		{
			// Byte 20 is the low byte, so 0x34, 0x12 give 0x1234.
			get { return (ushort) ( RawBytes[20] + ( RawBytes[21] << 8 ) ); }
			set 
			{
				RawBytes[20] = ByteMacros.HIDBYTES_UNPACK( value, 0 );
				RawBytes[21] = ByteMacros.HIDBYTES_UNPACK( value, 1 );
			}
		}

		public override String ToString()
		{
			return ToString( true );
		}

		public String ToString( Boolean includeDate )
		{
			String versionString = VersionMajor + "." + VersionMinor;
			if( includeDate )
			{
				// The date is decoded as UTF-8 up to its first zero, so major 2 and minor 5 with
				// date text give "2.5 - (text)".
				versionString += " - (" + Encoding.UTF8.GetString( BuildDate.TakeWhile( b => b != 0 ).ToArray() ) + ")";
			}
			return versionString;
		}
	}
}
