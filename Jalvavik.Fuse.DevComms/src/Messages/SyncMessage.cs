/*
 * Wraps received sync bytes without adding fields or flags.
 */
namespace Jalvavik.Fuse.DevComms.Messages
{
	public class SyncMessage : DeviceMessage
	{
		public SyncMessage( byte[] bytes )
			: base( bytes )
		{
		}
	}
}
