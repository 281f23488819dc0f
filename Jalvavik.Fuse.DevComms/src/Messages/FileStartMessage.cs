/*
 * Builds the acknowledged file-start packet, which carries a file name from byte 3.
 */
using System.Linq;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class FileStartMessage : FuseDataMessage
    {
        public FileStartMessage()
            : base(HIDConstants.HID_CMD_FILE_START)
        {
            Flags = HIDConstants.HID_FLAG_ISCMD | HIDConstants.HID_FLAG_DOACK; // acked               
        }

        public string FileNameSegment
        {
            get
            {
                // Reads at most the 60 bytes from offset 3 and stops early at a zero byte.
                return new string(
                    RawBytes.Skip(3).Take(60) // the full packet contains 60 bytes for the filename
                            .TakeWhile(b => b != 0)
                            .Select(b => System.Convert.ToChar(b))
                            .ToArray());
            }
            set
            {
                var fileNameBytes = value.ToCharArray();


                for (var index = 0; index < fileNameBytes.Length; ++index)
                {
                    // Each character becomes one byte, and Convert.ToByte throws OverflowException
                    // for a character above 0xFF. No terminator is written, so the zero-filled
                    // rest of the packet ends the name.
                    RawBytes[3 + index] = System.Convert.ToByte(fileNameBytes[index]);
                }
            }
        }
    }

}
