namespace Jalvavik.Fuse.DevComms.Messages
{
	public class VersionRequestMessage : DeviceMessage
	{
		public VersionRequestMessage()
			: base( (byte)MESSAGE_TYPE.VERSION_REQ )
		{
			Flags = (byte) 0b11000001;
			RawBytes[2] = 0;
		}
	}
}
