/*
 * Holds one HID report being exchanged. It has a byte buffer sized to the largest HID packet, its
 * status, a count and an acknowledgement timeout, and callers can set all of them freely.
 */
namespace Jalvavik.Fuse.DevComms
{
    public class MessageReportCommunication
    {
        public MessageReportCommunication()
        {
        }

        private byte[] communicationMessage = new byte[GeneralUtil.HIDConstants.HID_MAX_PACKET_SIZE];

        public MessageStatus Status { get { return status; } set { status = value; } }
        public byte[] CommunicationMessage { get { return communicationMessage; } set { communicationMessage = value; } }
        public ulong Count;
        private MessageStatus status;
        public int AckTimeOut { get { return ackTimeOut; } set { ackTimeOut = value; } }
        private int ackTimeOut;
    }
}
