/*
 * Builds an unacknowledged request for the device version, with byte 2 set to zero.
 */
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
	public class VersionRequestMessage : DeviceMessage
	{
		public VersionRequestMessage()
			: base( (byte)MESSAGE_TYPE.VERSION_REQ )
		{
			Flags = HIDConstants.HID_FLAG_SINGLE_MESSAGE_NO_ACK;
			RawBytes[2] = 0;
		}
	}
}
