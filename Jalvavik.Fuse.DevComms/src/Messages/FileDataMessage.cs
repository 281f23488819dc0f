using System.Linq;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
    /// <summary>
    /// Other than in the documentation, the file data packet has a start and end flag and can have either, depending on whether the file fits in one or multiple packets.
    /// </summary>
    public class FileDataMessage:FuseDataMessage
    {
        public FileDataMessage() : base(HIDConstants.HID_CMD_FILE_DATA)
        {
            Flags = HIDConstants.HID_FLAG_ISCMD | HIDConstants.HID_FLAG_DOACK; // acked
        }

        /// <summary>
        /// Byte 2 is also FuseDataMessage.DataIsMissing. In this message it holds the segment
        /// number.
        /// </summary>
        public byte SegmentNumber
        {
            get { return RawBytes[2]; }
            set { RawBytes[2] = value; }
        }

        public byte[] DataSegment
        {
            // Byte 3 is the payload length. At most that many bytes are returned, starting at byte
            // 4.
            get { return RawBytes.Skip(4).Take(RawBytes[3]).ToArray(); }
            set
            {
                // The length must fit in one byte, and the data must fit in RawBytes after byte 4,
                // or Array.Copy throws.
                RawBytes[3] = (byte)value.Length;
                System.Array.Copy(value, 0, RawBytes, 4, value.Length);
            }
        }
    }
}
