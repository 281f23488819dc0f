/*
 * Holds one preset's backing-track ("band") settings: either an audio track (MP3/WAV) with mix,
 * balance, speed and pitch, or a MIDI track with tempo, transpose, drum solo and count-in. An
 * instance is built from defaults, from another instance, from amp command packets, or from a
 * "Band" XML element, and AsFileOutput writes that same XML layout back. The BandFileName setter
 * decides BandType from the file extension and resets that type's fields to defaults. Constructors
 * that copy or read values must therefore assign the name before the type-specific fields.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Linq;
using NLog;
using ProtoBuf;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.PresetLib
{

    [DataContract]
    public class BandModule : Observable
    {
        #region member vars

        //constants
        const byte BAND_FILE_START_POSITION = 0x06;
        /// <summary>
        /// Name used when no track is chosen; the BandFileName setter treats it as an audio band.
        /// </summary>
        public const String NO_BAND = "No Band";
        public const int MAX_PITCH_DEVIATION = 5;
        public const int MAX_MIDI_TRANSPOSE = 12;
        public const int DEFAULT_PITCH = 0;
        public const int MIN_TEMPO = 0;
        public const int DEFAULT_TEMPO = 120;
        public const int MAX_TEMPO = 240;
        public const int MIN_TIMESTRETCH = 50;
        public const int DEFAULT_SPEED = 100;
        public const int MAX_TIMESTRETCH = 150;
        public const int MAX_COUNT_IN = 12;

        private string bandFileName;


        #endregion

        #region PUBLIC FUNCTIONS

        public BandModule()
        {
            SetDefaults();
        }

        /// <summary>
        /// Rebuilds a band from amp reply packets. A packet whose command byte is eCMD_SETBANDINFO
        /// carries the settings. Every other packet carries the file location and a piece of the
        /// file name, which is built up across packets.
        /// </summary>
        public BandModule(List<byte[]> bandInfoFromAmpCommand)
        {
            String strGuiBandInfo = String.Empty;
            
            foreach (byte[] singleCmd in bandInfoFromAmpCommand)
            {
                if (singleCmd[CommandConstants.CMD] == (byte)Commands.eCMD_SETBANDINFO)
                {
                    BandStructFromAmpCommand(singleCmd);
                }
                else
                {
                    BandPathLocation = (FileLocations)(singleCmd[CommandConstants.LOCATION]);

                    // A first-packet flag discards any name gathered so far, so a new name
                    // sequence in the same list starts clean.
                    if (Convert.ToBoolean(singleCmd[CommandConstants.BANDINFO_FIRSTPACKET]))
                    {
                        strGuiBandInfo = String.Empty;
                    }

                    // Name bytes start at offset 6 and end at the first zero byte or at the
                    // section length. Each byte becomes one char, so the bytes
                    // 'a','.','m','i','d',0 give "a.mid".
                    for (int i = BAND_FILE_START_POSITION; i < CommandConstants.MAX_SECTION1_DATA_LENGTH; i++)
                    {
                        if (singleCmd[i] == 0)
                        {
                            break;
                        }
                        else
                        {
                            strGuiBandInfo += Convert.ToChar(singleCmd[i]);
                        }
                    }
                }
            }

            // If no packet supplied a name, the band falls back to the "No Band" placeholder.
            if (strGuiBandInfo == String.Empty)
            {
                strGuiBandInfo = NO_BAND;
            }

            // Assigning the name runs the setter, which sets BandType from the extension and
            // resets that type's fields to their defaults.
            BandFileName = strGuiBandInfo;
        }

        /// <summary>
        /// Settings packet layout: byte 2 is the type and byte 3 the repeat mode. For audio, byte 4
        /// is the mix and the byte pairs 5–6, 7–8 and 9–10 hold balance, speed and pitch. For MIDI,
        /// bytes 4–5 hold the tempo, then transpose, drum solo and count-in follow in single bytes.
        /// </summary>
        public void BandStructFromAmpCommand(byte[] fromAmpCommand)
        {
            this.BandType = (BandTypeOptions)(fromAmpCommand[2]);
            this.RepeatType = (BandRepeatType)(fromAmpCommand[3]);

            if (this.BandType == BandTypeOptions.eMP3WAV)
            {
                byte[] balance = new byte[2];
                balance[0] = fromAmpCommand[5]; 
                balance[1] = fromAmpCommand[6];

                byte[] speed = new byte[2];
                speed[0] = fromAmpCommand[7]; 
                speed[1] = fromAmpCommand[8];

                byte[] pitch = new byte[2];
                pitch[0] = fromAmpCommand[9]; 
                pitch[1] = fromAmpCommand[10];

                this.AudMix = (BandAudMixType)(fromAmpCommand[4]);
                this.Balance = ByteMacros.HIDBYTES_PACK16(balance);
                this.Speed = ByteMacros.HIDBYTES_PACK16(speed);
                this.Pitch = ByteMacros.HIDBYTES_PACK16(pitch);
            }
            else
            {
                // Each two-byte pair is combined into one 16-bit value by HIDBYTES_PACK16.
                byte[] tempo = new byte[2] 
                {
                    fromAmpCommand[4], 
                    fromAmpCommand[5]
                };

                this.Tempo = ByteMacros.HIDBYTES_PACK16(tempo);
                // Read as signed, so a byte of 0xFE becomes a transpose of -2.
                this.Transpose = (sbyte)fromAmpCommand[6];
                // Any nonzero byte turns drum solo on.
                this.DrumSolo = Convert.ToBoolean(fromAmpCommand[7]);
                this.CountIn = (sbyte)fromAmpCommand[8];

            }
        }

        /// <summary>
        /// Starts from the defaults, then copies the name first. The setter's type guess and
        /// default reset happen before the source's BandType and other fields overwrite them.
        /// </summary>
        public BandModule(BandModule copyFrom)
            : this()
        {
            this.BandFileName = copyFrom.BandFileName;
            this.BandPathLocation = copyFrom.BandPathLocation;
            this.AudMix = copyFrom.AudMix;
            this.Balance = copyFrom.Balance;
            this.BandType = copyFrom.BandType;
            this.CountIn = copyFrom.CountIn;
            this.DrumSolo = copyFrom.DrumSolo;
            this.Pitch = copyFrom.Pitch;
            this.RepeatType = copyFrom.RepeatType;
            this.Speed = copyFrom.Speed;
            this.Tempo = copyFrom.Tempo;
            this.Transpose = copyFrom.Transpose;
        }

        /// <summary>
        /// Reads the element written by AsFileOutput. A null element leaves the defaults in place,
        /// and a missing child element makes the .Value access throw.
        /// </summary>
        public BandModule(XElement fromFileInput)
            : this()
        {
            if (fromFileInput != null)
            {
                this.BandType = (BandTypeOptions)(Convert.ToByte(fromFileInput.Attribute("Type").Value));
                this.RepeatType = (BandRepeatType)(Convert.ToByte(fromFileInput.Attribute("Repeat").Value));

                XElement song = fromFileInput.Element("SongFile");
                this.BandPathLocation = (FileLocations)( Convert.ToByte(song.Attribute("Location").Value) );
                // Setting the name re-derives BandType from the extension, so the branch below
                // follows the file type rather than the "Type" attribute.
                this.BandFileName = song.Value;

                if (this.BandType == BandTypeOptions.eMP3WAV)
                {
                    int audioMix = Convert.ToInt32(fromFileInput.Element("AudioMix").Value);
                    // A negative mix value is replaced with stereo.
                    if (audioMix < 0)
                    {
                        audioMix = (int)BandAudMixType.eSTEREO_AUD;
                    }
                    this.AudMix = (BandAudMixType)(audioMix);
                    this.Balance = Convert.ToUInt16(fromFileInput.Element("Balance").Value);
                    this.Speed = Convert.ToUInt16(fromFileInput.Element("Speed").Value);
                    this.Pitch = Convert.ToUInt16(fromFileInput.Element("Pitch").Value);
                }
                else
                {
                    this.Tempo = Convert.ToUInt16( fromFileInput.Element("Tempo").Value );
                    this.Transpose = Convert.ToSByte(fromFileInput.Element("Transpose").Value);
                    // DrumSolo is stored as the number 0 or 1, so it is parsed as a byte before
                    // being turned into a bool.
                    this.DrumSolo = Convert.ToBoolean(Convert.ToByte(fromFileInput.Element("DrumSolo").Value));
                    this.CountIn = Convert.ToSByte(fromFileInput.Element("CountIn").Value);
                }
            }
        }

        #endregion


        /// <summary>
        ///  This property is the source of truth for this module, the Amp Library
        ///  maintains the actual file system.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public FileLocations BandPathLocation { get; set; }

        /// <summary>
        /// Setting a non-empty name switches the band type and resets that type's fields.
        /// "song.mid" or "SONG.MID" becomes MIDI; "take.wav", "No Band" or a name with any other
        /// ending becomes audio. A name with no '.' is tested as a whole. A null or empty name is
        /// only stored.
        /// </summary>
        [ProtoMember(2, IsRequired = true)]
        public string BandFileName
        {
            get
            {
                return bandFileName;
            }

            set
            {
                bandFileName = value;

                if (!string.IsNullOrEmpty(bandFileName))
                {
                    if ((bandFileName != NO_BAND) &&
                        (bandFileName.Substring(bandFileName.LastIndexOf('.') + 1).ToUpper() == "MID"))
                    {
                        this.BandType = BandTypeOptions.eMIDI;
                        SetDefaultMIDIBandInfo();
                    }
                    else
                    {
                        this.BandType = BandTypeOptions.eMP3WAV;
                        SetDefaultAudioBandInfo();
                    }
                }
            }
        }

        /// <summary>
        /// The protobuf tags 1–12 identify each property in serialized data, so renumbering them
        /// stops earlier data from reading back correctly.
        /// </summary>
        [ProtoMember(3, IsRequired = true)]
        public BandTypeOptions BandType { get; set; }

        [ProtoMember(4, IsRequired = true)]
        public BandRepeatType RepeatType { get; set; }

        [ProtoMember(5, IsRequired = true)]
        public BandAudMixType AudMix { get; set; } //Audio Only

        [ProtoMember(6, IsRequired = true)]
        public UInt16 Balance { get; set; } //Audio Only

        [ProtoMember(7, IsRequired = true)]
        public UInt16 Speed { get; set; }   //Audio Only where 100 is normal

        [ProtoMember(8, IsRequired = true)]
        public UInt16 Pitch { get; set; }   //Audio Only

        [ProtoMember(9, IsRequired = true)]
        public UInt16 Tempo { get; set; }   //MIDI Only

        [ProtoMember(10, IsRequired = true)]
        public sbyte Transpose { get; set; }    //MIDI Only

        [ProtoMember(11, IsRequired = true)]
        public bool DrumSolo { get; set; }  //MIDI Only

        [ProtoMember(12, IsRequired = true)]
        public sbyte CountIn { get; set; } //MIDI Only

        /// <summary>
        /// Resets only the audio fields; the MIDI fields are left as they are.
        /// </summary>
        public void SetDefaultAudioBandInfo()
        {
            this.AudMix = BandAudMixType.eSTEREO_AUD;
            this.Balance = 29127;
            this.Speed   = DEFAULT_SPEED;
            this.Pitch   = 0x0000;
        }

        public void SetDefaultMIDIBandInfo()
        {
            this.DrumSolo = false;
            this.CountIn = 0x0000;
            this.Transpose = 0x0000;
            this.Tempo = 0x0000;
        }

        /// <summary>
        /// Assigning NO_BAND also runs the name setter, which sets the audio type and applies the
        /// audio defaults.
        /// </summary>
        public void SetDefaults()
        {
            this.BandType = BandTypeOptions.eMP3WAV;
            this.RepeatType = BandRepeatType.eONCE;
            this.BandFileName = NO_BAND;
            this.BandPathLocation = FileLocations.eFILE_LOCATION_INTERNAL;
            
            SetDefaultAudioBandInfo();
        }

        /// <summary>
        /// Both field groups are always written, and the group for the inactive type is left as
        /// empty elements, so every band element has the same eight children. Enums are written as
        /// their byte values and DrumSolo as 0 or 1, matching what the XML constructor parses.
        /// </summary>
        public XElement AsFileOutput()
        {
            XElement returnValue =  new XElement("Band", 
                                        new XAttribute("Type", Convert.ToString( (byte)BandType )),
                                        new XAttribute("Repeat", Convert.ToString( (byte)RepeatType )),
                                        new XElement("SongFile", new XAttribute( "Location", Convert.ToString( (byte)BandPathLocation ) ), this.BandFileName));

            if (this.BandType == BandTypeOptions.eMP3WAV)
            {
                returnValue.Add( new XElement("AudioMix", Convert.ToString( (byte)AudMix ) ),
                                 new XElement("Balance", Convert.ToString( Balance ) ),
                                 new XElement("Speed", Convert.ToString( Speed ) ),
                                 new XElement("Pitch", Convert.ToString( Pitch ) ),
                                 new XElement("Tempo"),
                                 new XElement("Transpose"),
                                 new XElement("DrumSolo"),
                                 new XElement("CountIn") );
            }
            else
            {
                returnValue.Add( new XElement("AudioMix"),
                                 new XElement("Balance"),
                                 new XElement("Speed"),
                                 new XElement("Pitch"),
                                 new XElement("Tempo", Convert.ToString(Tempo)),
                                 new XElement("Transpose", Convert.ToString(Transpose)),
                                 new XElement("DrumSolo", Convert.ToString( Convert.ToByte(DrumSolo) )),
                                 new XElement("CountIn", Convert.ToString(CountIn)) );               
            }
            
            return returnValue;
        }
    }
}
