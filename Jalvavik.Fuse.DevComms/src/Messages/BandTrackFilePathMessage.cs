/*
 * Sends a band-track file name to the device, split over as many packets as it needs. Each packet
 * carries the location, current-track and delete flags in bytes 2 to 4, a start-of-name flag in
 * byte 5 and up to 57 name characters from byte 6. Create yields the packets in order, marking the
 * first with start flags and the last with end-of-packet so the segments can be rejoined.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class BandTrackFilePathMessage : DeviceMessage
    {

        public BandTrackFilePathMessage(byte[] message)
            : base(message)
        {
        }

        public BandTrackFilePathMessage()
            : base(HIDConstants.HID_CMD_BAND_FILEPATH)
        {
            // Every path packet asks for an acknowledgement. The start and end bits that Create
            // sets later are OR-ed in by setFlag, so these bits stay set.
            Flags = HIDConstants.HID_FLAG_ISCMD | HIDConstants.HID_FLAG_DOACK;
        }

        /// <summary>
        /// Where the file is coming from
        /// </summary>
        public FileLocations FileLocation
        {
            get { return (FileLocations) RawBytes[2]; }
            set { RawBytes[2] = (byte) value; }
        }

        /// <summary>
        /// Are we loading the current band track or a different one
        /// </summary>
        public bool IsCurrentBandTrack
        {
            get { return RawBytes[3] != 0; }
            set { RawBytes[3] = Convert.ToByte(value); }
        }

        /// <summary>
        /// Should the file be deleted
        /// </summary>
        public bool Delete
        {
            get { return Convert.ToBoolean(RawBytes[4]); }
            set { RawBytes[4] = Convert.ToByte(value); }
        }

        public bool IsStartOfFileName
        {
            get { return Convert.ToBoolean(RawBytes[5]); }
            set { RawBytes[5] = Convert.ToByte(value); }
        }

        public string FileNameSegment
        {
            get
            {
                // Reads bytes from offset 6 up to the first zero byte or the end of the array,
                // turning each byte into one char.
                return new string(
                    RawBytes.Skip(6)
                            .TakeWhile(b => b != 0)
                            .Select(b => Convert.ToChar(b))
                            .ToArray());
            }
            set
            {
                var fileNameBytes = value.ToCharArray();


                for (var index = 0; index < fileNameBytes.Length; ++index)
                {
                    // A character above 0xFF does not fit in one byte and is stored as '?'. No
                    // terminator is written, so on a new zero-filled message the next byte ends
                    // the name.
                    RawBytes[6 + index] = (byte)(fileNameBytes[index] > 0xFF ? '?' : fileNameBytes[index]);
                }
            }
        }

        public static IEnumerable<BandTrackFilePathMessage> Create(BandModule bandModule)
        {            
            // A name of up to 57 characters fits in one packet, which is both start and end. An
            // empty name also takes this path and yields one packet with an empty segment.
            if (bandModule.BandFileName.Length <= 57)
            {
                yield return new BandTrackFilePathMessage
                    {
                        IsStartOfPacket = true,
                        IsEndOfPacket = true,
                        FileLocation = bandModule.BandPathLocation,
                        IsCurrentBandTrack = true,
                        Delete = false,
                        IsStartOfFileName = true,
                        FileNameSegment = bandModule.BandFileName
                    };
            }
            else
            {
                var packetCount = bandModule.BandFileName.Length/57;  //file name length div by max data bytes available in packet
                // Rounds up: a 130-character name gives 130/57 = 2, plus 1 for the 16 left over,
                // so 3 packets.
                if (bandModule.BandFileName.Length%57 != 0) packetCount += 1;

                for(int i=0; i < packetCount; ++i)
                {
                    int dataLength = 57;
                    // Only the last packet can be short. For 130 characters the third gets 130 -
                    // 114 = 16 characters, while a 114-character name ends with a full 57.
                    if (57 * (i + 1) > bandModule.BandFileName.Length)
                    {
                        dataLength = bandModule.BandFileName.Length - 57 * i;
                    }

                    //if first packet
                    bool start = i == 0;                    

                    yield return new BandTrackFilePathMessage
                        {
                            IsStartOfPacket = start,
                            IsEndOfPacket = i == packetCount - 1,
                            FileLocation = bandModule.BandPathLocation,
                            IsCurrentBandTrack = true,
                            Delete = false,
                            IsStartOfFileName = start,
                            FileNameSegment = bandModule.BandFileName.Substring(57 * (i), dataLength)
                        };
                }
            }
            
        }

    }

}
