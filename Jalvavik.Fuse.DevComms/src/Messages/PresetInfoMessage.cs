/*
 * Reads and writes preset details in a raw device message: a two-byte preset number, a name of up
 * to 32 bytes, and two flag bytes.
 */
using System;
using System.Linq;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
	public class PresetInfoMessage : DeviceMessage
	{
		public PresetInfoMessage( byte[] message )
			: base( message )
		{

		}

		public PresetInfoMessage()
			: base( (byte) MESSAGE_TYPE.PRESET_INFO )
		{
			Flags = HIDConstants.HID_FLAG_SINGLE_MESSAGE_WITH_ACK;
		}

		public UInt16 PresetNumber
		{
			get
			{
				// Byte 2 is the high byte, so bytes 0x01, 0x02 give 258.
				return (UInt16) ( RawBytes[3] + ( RawBytes[2] << 8 ) );
			}

			set
			{
				RawBytes[2] = ByteMacros.HIDBYTES_UNPACK( value, 1 );
				RawBytes[3] = ByteMacros.HIDBYTES_UNPACK( value, 0 );
			}
		}

		public String Name
		{
			get
			{
				// Reading stops at the first zero within the 32-byte field, and a field with no
				// zero yields 32 characters.
				return new String( RawBytes.Skip( 4 ).Take( 32 ).TakeWhile( b => b != 0 ).Select( b => Convert.ToChar( b ) ).ToArray() );
			}

			set
			{
				char[] valueChars = value.ToCharArray().Take( 32 ).ToArray();
				// Clearing the field first leaves a zero terminator after a shorter name.
				// Characters above 0xFF are written as '?'.
				Array.Clear( RawBytes, 4, 32 );
				for( int i = 0; i < valueChars.Length; i++ )
				{
					RawBytes[4 + i] = (byte)( valueChars[i] > 0xFF ? '?' : valueChars[i] );
				}
			}
		}

		public bool IsCurrentPreset
		{
			get
			{
				return Convert.ToBoolean( RawBytes[36] );
			}
			set
			{
				RawBytes[36] = Convert.ToByte( value );
			}
		}

		public bool IsNameOnly
		{
			get
			{
				return Convert.ToBoolean( RawBytes[37] );
			}
			set
			{
				RawBytes[37] = Convert.ToByte( value );
			}
		}
	}
}
