/*
 * Builds the file-end packet, a single acknowledged message whose id makes IsEndOfData true.
 */
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class FileEndMessage:FuseDataMessage
    {
        public FileEndMessage() : base(HIDConstants.HID_CMD_FILE_END)
        {
            Flags = HIDConstants.HID_FLAG_SINGLE_MESSAGE_WITH_ACK;   //acked                        
        }
    }
}
