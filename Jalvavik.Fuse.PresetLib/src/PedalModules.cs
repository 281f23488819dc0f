/*
 * Models two parts of a preset: expression-pedal settings and FUSE preset metadata (name, author,
 * rating, genres, tags, description and four pedal colours). Each type can be built from defaults
 * or from an XElement, and AsFileOutput turns it back into XML in the same attribute layout.
 * FUSEModule can also be rebuilt from a list of HID messages: their payloads are joined into an
 * XML fragment and parsed by the same routine the file constructor uses. FUSEModule's four colour
 * properties are views over ColorsArray, so every path that creates the module allocates that
 * array before touching a colour. The WriteFuseFile overloads pick a path under the amp FUSE
 * folder and save AsFileOutput as indented UTF-8, sometimes with a band element appended.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using ProtoBuf;
using Jalvavik.Fuse.SoldaTor;
using Jalvavik.Fuse.GeneralUtil;
using NLog;

namespace Jalvavik.Fuse.PresetLib
{


    [DataContract]
    public class ExpressionPedalModule : Observable
    {
        /// <summary>
        /// Heel 0 and toe 65535 span the whole ushort range. Pedal index 0 marks this as the first
        /// pedal, and GenericIndex starts at 0.
        /// </summary>
        public ExpressionPedalModule()
        {
            VolumeModeBehavior = ExpressionPedalVolumeModeBehavior.Volume;
            ExpressionModeBehavior = ExpressionPedalExpressionModeBehavior.Volume;
            HeelSetting = 0;
            ToeSetting = 65535;
            PedalMode = ExpressionPedalMode.Capture;
            BypassEffectWhenVolumeMode = true;
            PedalIndex = 0;
            VolumeSwitchRevert = ExpVolumeSwitchRevertParameter.No;
            DefaultPedalState = DefaultPedalStates.VolumeMode;
            PedalOverrideState = PedalOverrideStates.Override;
            GenericIndex = 0;
        }

        /// <summary>
        /// Same defaults as the parameterless constructor. Only PedalIndex comes from the caller.
        /// </summary>
        public ExpressionPedalModule(ushort pedalIndex)
        {
            VolumeModeBehavior = ExpressionPedalVolumeModeBehavior.Volume;
            ExpressionModeBehavior = ExpressionPedalExpressionModeBehavior.Volume;
            HeelSetting = 0;
            ToeSetting = 65535;
            PedalMode = ExpressionPedalMode.Capture;
            BypassEffectWhenVolumeMode = true;
            PedalIndex = pedalIndex;
            VolumeSwitchRevert = ExpVolumeSwitchRevertParameter.No;
            DefaultPedalState = DefaultPedalStates.VolumeMode;
            PedalOverrideState = PedalOverrideStates.Override;
            GenericIndex = 0;
        }

        /// <summary>
        /// Parses an element written by AsFileOutput. Any other PedalIndex than 0 or 1 sets nothing
        /// else, so every other property keeps its zero value, including ToeSetting. GenericIndex
        /// is never read here and stays 0.
        /// </summary>
        public ExpressionPedalModule(XElement fromFileInput)
        {
            // PedalIndex is optional and defaults to 0, because the first-pedal element is written
            // without it. Non-numeric text throws FormatException, and values above 65535 throw
            // OverflowException.
            PedalIndex = fromFileInput.Attribute("PedalIndex") == null ? (ushort)0 : Convert.ToUInt16(fromFileInput.Attribute("PedalIndex").Value);

            if (PedalIndex == 0)
            {
                // First pedal is a master ...
                VolumeModeBehavior = (ExpressionPedalVolumeModeBehavior)Convert.ToUInt16(fromFileInput.Attribute("VolumeModeBehavior").Value);
                // Apart from VolumeSwitchRevert and DefaultPedalState, each attribute is required:
                // a missing one makes Attribute(...) return null and .Value throw. Enum casts are
                // not range-checked, so an unknown number is stored as is.
                ExpressionModeBehavior = (ExpressionPedalExpressionModeBehavior)Convert.ToUInt16(fromFileInput.Attribute("ExpressionModeBehavior").Value);
                HeelSetting = Convert.ToUInt16(fromFileInput.Attribute("HeelSetting").Value);
                ToeSetting = Convert.ToUInt16(fromFileInput.Attribute("ToeSetting").Value);
                PedalMode = (ExpressionPedalMode)Convert.ToUInt16(fromFileInput.Attribute("PedalMode").Value);
                // The text is parsed as a number first, so "0" gives false and any nonzero value
                // such as "2" gives true, while the text "true" throws FormatException.
                BypassEffectWhenVolumeMode = Convert.ToBoolean(Convert.ToUInt16(fromFileInput.Attribute("BypassEffectWhenVolumeMode").Value));
                // Absent VolumeSwitchRevert or DefaultPedalState attributes fall back to the enum
                // value 0.
                VolumeSwitchRevert = (ExpVolumeSwitchRevertParameter)(fromFileInput.Attribute("VolumeSwitchRevert") != null ? Convert.ToUInt16(fromFileInput.Attribute("VolumeSwitchRevert").Value) : 0);
                DefaultPedalState = (DefaultPedalStates)(fromFileInput.Attribute("DefaultPedalState") != null ? Convert.ToUInt16(fromFileInput.Attribute("DefaultPedalState").Value) : 0);
                PedalOverrideState = (PedalOverrideStates)Convert.ToUInt16(fromFileInput.Attribute("PedalOverrideState").Value);
            }
            else if (PedalIndex == 1)
            {
                // Second pedal is a slave, and will inherit certain parameters from its master ...
                ExpressionModeBehavior = (ExpressionPedalExpressionModeBehavior)Convert.ToUInt16(fromFileInput.Attribute("ExpressionModeBehavior").Value);
                // For the second pedal, VolumeModeBehavior and PedalOverrideState are not read and
                // stay at enum value 0, matching the attributes that AsFileOutput omits for it.
                HeelSetting = Convert.ToUInt16(fromFileInput.Attribute("HeelSetting").Value);
                ToeSetting = Convert.ToUInt16(fromFileInput.Attribute("ToeSetting").Value);
                PedalMode = (ExpressionPedalMode)Convert.ToUInt16(fromFileInput.Attribute("PedalMode").Value);
                BypassEffectWhenVolumeMode = Convert.ToBoolean(Convert.ToUInt16(fromFileInput.Attribute("BypassEffectWhenVolumeMode").Value));

                VolumeSwitchRevert = (ExpVolumeSwitchRevertParameter)(fromFileInput.Attribute("VolumeSwitchRevert") != null ? Convert.ToUInt16(fromFileInput.Attribute("VolumeSwitchRevert").Value) : 0);
                DefaultPedalState = (DefaultPedalStates)(fromFileInput.Attribute("DefaultPedalState") != null ? Convert.ToUInt16(fromFileInput.Attribute("DefaultPedalState").Value) : 0);
            }
        }

        /// <summary>
        /// Index 0 is written as "FirstExpressionPedal" and any other index as
        /// "SecondExpressionPedal". Enums and the bool are written as numeric strings, with true as
        /// "1", which is the form the XElement constructor parses.
        /// </summary>
        public XElement AsFileOutput()
        {
            string tag = (PedalIndex == 0 ? "First" : "Second") + "ExpressionPedal";


            // The first-pedal element leaves out PedalIndex, which the reader then takes as 0. The
            // second-pedal element writes it, so reading it back restores index 1.
            if (PedalIndex == 0)
            {
                // First pedal is a master ...
                return new XElement(tag,
                new XAttribute("VolumeModeBehavior", Convert.ToString(Convert.ToUInt16(VolumeModeBehavior))),
                new XAttribute("ExpressionModeBehavior", Convert.ToString(Convert.ToUInt16(ExpressionModeBehavior))),
                new XAttribute("HeelSetting", Convert.ToString(HeelSetting)),
                new XAttribute("ToeSetting", Convert.ToString(ToeSetting)),
                new XAttribute("PedalMode", Convert.ToString(Convert.ToUInt16(PedalMode))),
                new XAttribute("BypassEffectWhenVolumeMode", Convert.ToString(Convert.ToUInt16(BypassEffectWhenVolumeMode))),
                new XAttribute("VolumeSwitchRevert", Convert.ToString(Convert.ToUInt16(VolumeSwitchRevert))),
                new XAttribute("DefaultPedalState", Convert.ToString(Convert.ToUInt16(DefaultPedalState))),
                new XAttribute("PedalOverrideState", Convert.ToString(Convert.ToUInt16(PedalOverrideState))));
            }
            else
            {
                // Second pedal is a slave, and will inherit certain parameters from its master ...
                return new XElement(tag,
                new XAttribute("ExpressionModeBehavior", Convert.ToString(Convert.ToUInt16(ExpressionModeBehavior))),
                new XAttribute("HeelSetting", Convert.ToString(HeelSetting)),
                new XAttribute("ToeSetting", Convert.ToString(ToeSetting)),
                new XAttribute("PedalMode", Convert.ToString(Convert.ToUInt16(PedalMode))),
                new XAttribute("BypassEffectWhenVolumeMode", Convert.ToString(Convert.ToUInt16(BypassEffectWhenVolumeMode))),
                new XAttribute("PedalIndex", Convert.ToString(PedalIndex)),
                new XAttribute("VolumeSwitchRevert", Convert.ToString(Convert.ToUInt16(VolumeSwitchRevert))),
                new XAttribute("DefaultPedalState", Convert.ToString(Convert.ToUInt16(DefaultPedalState)))
                );
            }
        }

        /// <summary>
        /// The two behaviour properties carry protobuf-net tags 1 and 2, and the remaining
        /// properties carry DataContract orders 4 to 12.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public ExpressionPedalVolumeModeBehavior VolumeModeBehavior { get; set; }

        [ProtoMember(2, IsRequired = true)]
        public ExpressionPedalExpressionModeBehavior ExpressionModeBehavior { get; set; }

        [DataMember(Order = 4)]
        public ushort HeelSetting { get; set; }

        [DataMember(Order = 5, IsRequired = true)]
        public ushort ToeSetting { get; set; }

        [DataMember(Order = 6)]
        public ExpressionPedalMode PedalMode { get; set; }

        [DataMember(Order = 7, IsRequired = true)]
        public bool BypassEffectWhenVolumeMode { get; set; }

        [DataMember(Order = 8, IsRequired = true)]
        public ushort PedalIndex { get; set; }

        [DataMember(Order = 9, IsRequired = true)]
        public ExpVolumeSwitchRevertParameter VolumeSwitchRevert { get; set; }

        [DataMember(Order = 10, IsRequired = true)]
        public DefaultPedalStates DefaultPedalState { get; set; }

        [DataMember(Order = 11, IsRequired = true)]
        public PedalOverrideStates PedalOverrideState { get; set; }

        [DataMember(Order = 12, IsRequired = true)]
        public ushort GenericIndex { get; set; }

        /// <summary>
        /// Maps each parameter-targeting expression mode to its effect category. For example,
        /// DelayParameter gives DELAY. Every other mode, such as Volume, gives null.
        /// Product.GetModuleById compares a category's ID with this enum's integer value.
        /// </summary>
        public FxDbDocFxTypes? AssociatedFxModuleType
        {
            get
            {
                switch (ExpressionModeBehavior)
                {
                    case ExpressionPedalExpressionModeBehavior.AmpParameter: return FxDbDocFxTypes.AMPLIFIER;
                    case ExpressionPedalExpressionModeBehavior.StompBoxParameter: return FxDbDocFxTypes.DISTORTION;
                    case ExpressionPedalExpressionModeBehavior.ModulationParameter: return FxDbDocFxTypes.MODULATION;
                    case ExpressionPedalExpressionModeBehavior.DelayParameter: return FxDbDocFxTypes.DELAY;
                    case ExpressionPedalExpressionModeBehavior.ReverbParameter: return FxDbDocFxTypes.REVERB;
                    default: return null;
                }
            }
        }

    }

    [DataContract]
    public class FUSEModule : Observable
    {
        /// <summary>
        /// Offset where the payload starts in each HID data message. Byte 3 of the message holds
        /// the payload length.
        /// </summary>
        private const byte FILE_NAME_BEGIN_IN_MESSAGE = 4;
        public const string Fuse1AuthorDummyValue = "Please Log In";
        private static NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Starts from defaults, then scans the messages in order. A file-start command whose byte
        /// 2 is nonzero ends the constructor at once, leaving the default module. File-data
        /// messages each add their payload, and any other message is skipped.
        /// </summary>
        public FUSEModule(List<byte[]> fromAmpInput)
        {
            string accumulatedString = string.Empty;
            CreateDefaultFuseModule();
            // The name is put back before parsing. If parsing succeeds, CreateFuseModuleFromXml
            // still assigns Name from the Info element's name attribute.
            var givenName = Name; // Don't allow amp module name to overwrite given name.
            foreach (byte[] infile in fromAmpInput)
            {
                if (infile[0] == HIDConstants.HID_CMD_FILE_START && Convert.ToBoolean(infile[2]))
                {
                    // found end of preset command, we should stop parsing the amp input and return a default FUSE module
                    return;
                }

                if (infile[0] == HIDConstants.HID_CMD_FILE_DATA)
                {
                    // Decodes infile[3] bytes starting at offset 4. For example, a length of 5
                    // takes bytes 4 to 8 and appends them in arrival order.
                    accumulatedString += Encoding.UTF8.GetString(infile, FILE_NAME_BEGIN_IN_MESSAGE, infile[3]);
                }
            }
            Name = givenName;
            // The payloads hold sibling elements such as Info and PedalColors, so a FUSE root is
            // added to make one parseable document.
            accumulatedString = "<FUSE>" + accumulatedString + "</FUSE>";
            try
            {
                // Malformed XML throws here and is only logged, so the module keeps its defaults.
                // Content errors inside the parsed elements are handled by
                // CreateFuseModuleFromXml.
                var doc = XDocument.Parse(accumulatedString);
                CreateFuseModuleFromXml(doc.Root);
            }
            catch (Exception e)
            {
                _logger.ErrorException("Problem parsing amp fuse data: " + accumulatedString, e);
            }
        }

        /// <summary>
        /// Creates or overwrites the file with an XML declaration followed by the FUSE element from
        /// AsFileOutput.
        /// </summary>
        public void WriteFuseFile(string fileName)
        {
            XmlTextWriter writer = new XmlTextWriter(fileName, Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            AsFileOutput().WriteTo(writer);
            writer.WriteEndDocument();
            writer.Close();
        }



        /// <summary>
        /// A G-DEC product writes "NN.fuse" without the band element. Any other product writes the
        /// preset filename prefix plus "NN.fuse" and appends the band. With D2, preset 7 becomes
        /// "07" and preset 123 stays "123".
        /// </summary>
        public void WriteFuseFile(ushort presetNum, DeviceCapabilities capabilities, BandModule band)
        {
            
            var fileName = String.Empty;
            if (capabilities.PresetCapabilities.ProductId ==
                        PresetCapabilities.GdecCapabilities.ProductId)
            {
                fileName = Path.Combine(GlobalStrings.AmpFuseFilesPath, (presetNum).ToString("D2") + ".fuse");
                if (!string.IsNullOrEmpty(fileName))
                {
                    //GdecFuse files don't have band module - since Synched bands don't work on Gdecs
                    WriteFuseFile(fileName);
                }
            }
            else
            {
                fileName = Path.Combine(GlobalStrings.AmpFuseFilesPath, capabilities.PresetCapabilities.PresetFilenamePrefix + (presetNum).ToString("D2") + ".fuse");
                if (!string.IsNullOrEmpty(fileName))
                {
                    WriteFuseFile(fileName, band);
                }
            }
        }

        /// <summary>
        /// The band's element becomes the last child of the FUSE root, after PedalColors.
        /// </summary>
        public void WriteFuseFile(string fileName, BandModule band)
        {
            XmlTextWriter writer = new XmlTextWriter(fileName, Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            var fuseFile = AsFileOutput();
            var bmFile = band.AsFileOutput();
            fuseFile.Add(bmFile);
            fuseFile.WriteTo(writer);
            writer.WriteEndDocument();
            writer.Close();
        }

        /// <summary>
        /// Always uses the unprefixed "NN.fuse" name and writes no band element.
        /// </summary>
        public void WriteFuseFile(ushort presetNum)
        {
            string fileName = Path.Combine(GlobalStrings.AmpFuseFilesPath, (presetNum).ToString("D2") + ".fuse");
            WriteFuseFile(fileName);
        }

        public FUSEModule()
        {
            CreateDefaultFuseModule();
        }

        /// <summary>
        /// An element with no content, such as &lt;FUSE/&gt;, yields the defaults with Author set
        /// to "G-DEC 3". Any other element is parsed, and an exception there is logged before
        /// falling back to defaults.
        /// </summary>
        public FUSEModule(XElement fromFileInput)
        {
            try
            {

            
                if (fromFileInput.IsEmpty)
                {
                    CreateDefaultFuseModule();
                    Author = "G-DEC 3";
                }
                else
                {
                    CreateFuseModuleFromXml(fromFileInput);
                }
            }
            catch (Exception e)
            {
                _logger.ErrorException("Error parsing FUSE Module, \n" + fromFileInput.ToString(), e);
                CreateDefaultFuseModule();
            }
        }

        /// <summary>
        /// A fresh four-slot ColorsArray is allocated first, because the four colour setters below
        /// write into it. Author is not touched, so it stays null on a new instance or keeps its
        /// earlier value.
        /// </summary>
        private void CreateDefaultFuseModule()
        {
            ColorsArray = new PedalColors[4];
            Name = "New Preset";
            Rating = 0;
            Genre1 = Genre.None;
            Genre2 = Genre.None;
            Genre3 = Genre.None;
            Tags = string.Empty;
            JalvavikId = 0;
            Description = string.Empty;
            StompColor = PedalColors.yellow;
            ModColor = PedalColors.dark_blue;
            DlyColor = PedalColors.dark_green;
            RvbColor = PedalColors.orange;
        }


        private string name;
        [DataMember(Order = 1)]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        [DataMember(Order = 2)]
        public string Author { get; set; }

        [DataMember(Order = 3)]
        public decimal Rating { get; set; }

        [DataMember(Order = 4, IsRequired = true)]
        public Genre Genre1 { get; set; }

        [DataMember(Order = 5, IsRequired = true)]
        public Genre Genre2 { get; set; }

        [DataMember(Order = 6, IsRequired = true)]
        public Genre Genre3 { get; set; }

        [DataMember(Order = 7)]
        public string Tags { get; set; }

        private int jalvavikId;
        [DataMember(Order = 8)]
        public int JalvavikId
        {
            get
            {
                return jalvavikId;
            }
            set
            {
                jalvavikId = value;
            }
        }

        private string description;
        [DataMember(Order = 9)]
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        /// <summary>
        /// Slot order is stomp, modulation, delay, reverb (indices 0 to 3). Assigning an array with
        /// fewer than four elements makes the colour properties throw IndexOutOfRangeException.
        /// </summary>
        public PedalColors[] ColorsArray { get; set; }

        /// <summary>
        /// Any module type other than the four effect types gets aquamarine.
        /// </summary>
        public PedalColors GetPedalColor(ModuleDbType moduleType)
        {
            switch (moduleType)
            {
                case ModuleDbType.eHidStompType: return StompColor;
                case ModuleDbType.eHidModType: return ModColor;
                case ModuleDbType.eHidDlyType: return DlyColor;
                case ModuleDbType.eHidRvbType: return RvbColor;
                default: return PedalColors.aquamarine;
            }
        }

        /// <summary>
        /// This property has no backing field and reads or writes ColorsArray[0] directly, so
        /// ColorsArray must already exist.
        /// </summary>
        [ProtoMember(11, IsRequired = true)]
        public PedalColors StompColor
        {
            get { return ColorsArray[0]; }
            set { ColorsArray[0] = value; }
        }

        [ProtoMember(12, IsRequired = true)]
        public PedalColors ModColor
        {
            get { return ColorsArray[1]; }
            set { ColorsArray[1] = value; }
        }

        [ProtoMember(13, IsRequired = true)]
        public PedalColors DlyColor
        {
            get { return ColorsArray[2]; }
            set { ColorsArray[2] = value; }
        }

        [ProtoMember(14, IsRequired = true)]
        public PedalColors RvbColor
        {
            get { return ColorsArray[3]; }
            set { ColorsArray[3] = value; }
        }

        /// <summary>
        /// An empty element changes nothing. Otherwise it needs an Info element with name, author,
        /// rating, genre1 to genre3, tags and fenderid attributes, plus PedalColors with at least
        /// four Color children. Any missing piece throws, is logged and resets to defaults, but an
        /// Author read before the failure remains.
        /// </summary>
        private void CreateFuseModuleFromXml(XElement fromFileInput)
        {

            try {
                if (!fromFileInput.IsEmpty) {
                    ColorsArray = new PedalColors[4];
                    XElement info = fromFileInput.Element("Info");
                    Name = info.Attribute("name").Value;
                    Author = info.Attribute("author").Value;

                    // Convert.ToDecimal here and Convert.ToString in AsFileOutput both use the
                    // current culture, so a rating such as 4.5 is written and read with that
                    // culture's decimal separator.
                    Rating = Convert.ToDecimal(info.Attribute("rating").Value);
                    Genre1 = (Genre)Convert.ToInt32(info.Attribute("genre1").Value);
                    Genre2 = (Genre)Convert.ToInt32(info.Attribute("genre2").Value);
                    Genre3 = (Genre)Convert.ToInt32(info.Attribute("genre3").Value);
                    Tags = info.Attribute("tags").Value;
                    JalvavikId = Convert.ToInt32(info.Attribute("fenderid").Value);
                    // Takes all text content of Info, which is where AsFileOutput puts
                    // Description.
                    Description = info.Value;

                    var colors = fromFileInput.Element("PedalColors").Elements("Color").ToList();
                    // Colours are taken by position and the ID attribute is ignored. Fewer than
                    // four Color elements throw ArgumentOutOfRangeException, which is caught
                    // below.
                    for (int i = 0; i < 4; i++) {
                        ColorsArray[i] = (PedalColors)Convert.ToInt32(colors[i].Value);
                    }
                }
            }
            catch (Exception exc)
            {
                _logger.ErrorException("Got error while creating FUSE module from XML.", exc);
                _logger.Debug(fromFileInput.ToString());
                CreateDefaultFuseModule();
            }
        }

        /// <summary>
        /// Genres are written through Convert.ToSByte, so a genre value outside -128 to 127 throws
        /// OverflowException. A null Tags makes the XAttribute constructor throw, while a null name
        /// or author is written as empty. Colour IDs are written as 1 to 4 even though ColorsArray
        /// is zero-based, and each value is written as its integer text.
        /// </summary>
        public XElement AsFileOutput()
        {
            return
            new XElement("FUSE",
                new XElement("Info",
                    new XAttribute("name", Name ?? string.Empty),
                    new XAttribute("author", Author ?? string.Empty),
                    new XAttribute("rating", Convert.ToString(Rating)),
                    new XAttribute("genre1", Convert.ToString(Convert.ToSByte(Genre1))),
                    new XAttribute("genre2", Convert.ToString(Convert.ToSByte(Genre2))),
                    new XAttribute("genre3", Convert.ToString(Convert.ToSByte(Genre3))),
                    new XAttribute("tags", Tags),
                    new XAttribute("fenderid", Convert.ToString(JalvavikId)),
                    Description),
                new XElement("PedalColors",
                    from i in Enumerable.Range(0, 4)
                    select new XElement("Color", new XAttribute("ID", Convert.ToString(i + 1)),
                        Convert.ToString((int)ColorsArray[i]))));
        }
    }
}
