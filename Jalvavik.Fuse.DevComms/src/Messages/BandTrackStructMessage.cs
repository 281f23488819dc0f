/*
 * Builds the band-track settings packet from a BandModule as one acknowledged message. Bytes 4 to
 * 10 have two layouts, chosen by the BandType in byte 2. For eMP3WAV they hold audio mix, balance,
 * speed and pitch; for any other type they hold tempo, transpose, the drum-solo flag and count-in.
 * The two property sets overlap, so only the set that matches BandType means anything, and writing
 * one set overwrites the other.
 */
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class BandTrackStructMessage : DeviceMessage
    {
        public BandTrackStructMessage(byte[] bytes)
            : base(bytes)
        {
        }

        public BandTrackStructMessage(BandModule bandTrack)
            : base(HIDConstants.HID_CMD_BAND_STRUCT)
        {
            Flags = HIDConstants.HID_FLAG_SINGLE_MESSAGE_WITH_ACK; //isAckRequired | IsEnd | IsStart                                      
            BandType = bandTrack.BandType;
            RepeatType = bandTrack.RepeatType;

            // Fills only the layout that BandType selects. Writing both would let the second set
            // overwrite bytes 4 to 8 of the first.
            if (BandType == BandTypeOptions.eMP3WAV)
            {
                AudioMixType = bandTrack.AudMix;
                Balance = bandTrack.Balance;
                Speed = bandTrack.Speed;
                Pitch = bandTrack.Pitch;
            }
            else
            {
                Tempo = bandTrack.Tempo;
                Transpose = bandTrack.Transpose;                
                IsDrumSolo = bandTrack.DrumSolo;                
                CountIn = bandTrack.CountIn;
            }
        }

        public BandTypeOptions BandType
        {
            get { return (BandTypeOptions) RawBytes[2]; }
            set { RawBytes[2] = (byte) value; }
        }

        public BandRepeatType RepeatType
        {
            get { return (BandRepeatType) RawBytes[3]; }
            set { RawBytes[3] = (byte) value; }
        }

        public BandAudMixType AudioMixType
        {
            get { return (BandAudMixType) RawBytes[4]; }
            set { RawBytes[4] = (byte) value; }
        }

        public ushort Balance
        {
            // 16-bit values are stored low byte first, so bytes 0x34 and 0x12 read as 0x1234.
            get { return (ushort) (RawBytes[5] + (RawBytes[6] << 8)); }
            set
            {
                RawBytes[5] = ByteMacros.HIDBYTES_UNPACK(value, 0);
                RawBytes[6] = ByteMacros.HIDBYTES_UNPACK(value, 1);
            }
        }

        public ushort Speed
        {
            get { return (ushort) (RawBytes[7] + (RawBytes[8] << 8)); }
            set
            {
                RawBytes[7] = ByteMacros.HIDBYTES_UNPACK(value, 0);
                RawBytes[8] = ByteMacros.HIDBYTES_UNPACK(value, 1);
            }
        }

        public ushort Pitch
        {
            get { return (ushort) (RawBytes[9] + (RawBytes[10] << 8)); }
            set
            {
                RawBytes[9] = ByteMacros.HIDBYTES_UNPACK(value, 0);
                RawBytes[10] = ByteMacros.HIDBYTES_UNPACK(value, 1);
            }
        }

        public ushort Tempo
        {
            // Shares byte 4 with AudioMixType and byte 5 with the low byte of Balance, so it is
            // used only when BandType is not eMP3WAV.
            get { return (ushort) (RawBytes[4] + (RawBytes[5] << 8)); }
            set
            {
                RawBytes[4] = ByteMacros.HIDBYTES_UNPACK(value, 0);
                RawBytes[5] = ByteMacros.HIDBYTES_UNPACK(value, 1);
            }
        }

        public sbyte Transpose
        {
            // The signed value is stored as its two's-complement byte: -2 is written as 0xFE and
            // reads back as -2.
            get { return (sbyte) RawBytes[6]; }
            set { RawBytes[6] = (byte) value; }
        }

        public bool IsDrumSolo
        {
            get { return System.Convert.ToBoolean(RawBytes[7]); }
            set { RawBytes[7] = System.Convert.ToByte(value); }
        }

        public sbyte CountIn
        {
            get { return (sbyte) RawBytes[8]; }
            set { RawBytes[8] = (byte) value; }
        }
    }
}
