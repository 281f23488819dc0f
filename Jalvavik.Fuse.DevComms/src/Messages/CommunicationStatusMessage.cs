/*
 * Wraps a received communication-status packet and adds no fields beyond the base header.
 */
namespace Jalvavik.Fuse.DevComms.Messages
{
    public class CommunicationStatusMessage : DeviceMessage
    {
        public CommunicationStatusMessage(byte[] message)
            : base(message)
        {
        }
    }
}
