namespace Jalvavik.Fuse.PresetLib
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Security.Cryptography;
	using System.IO;
	using System.Text.RegularExpressions;
	using System.Xml;
	using System.Xml.Linq;
	using System.Xml.Serialization;
	using System.Collections;
	using System.Runtime.Serialization;
	using Jalvavik.Fuse.GeneralUtil;
	using SoldaTor;
	using FXDB;

	/// <summary>
	/// Container for all amp settings as they are defined in the FUSE file format.
	/// </summary>
	[DataContract]
	[ProtoBuf.ProtoContract(SkipConstructor = true)]
	public class Preset : Jalvavik.Fuse.GeneralUtil.Observable
	{
        public const int MaxPresetNameLength = 32;

        public const ushort GdecFxDbId = 10;
        public const ushort MustangFxDbId = 1;
        public const ushort MustangV2FxDbId = 13;
        public const ushort BroncoFxDbId = 11;
        public const ushort SuperChampFxDbId = 2259;
        public const ushort MustangFloorFxDbId = 7;
        public const ushort PassportMiniFxDbId = 6;

		/// <summary>
		/// Fields without DataMember are not serialized. After deserialization the spooling state
		/// starts at its zero values, since protobuf skips constructors.
		/// </summary>
		bool _b_expectWholeBandInfo = false;
		public List<byte[]> bandModuleMessages;
		List<byte[]> incomingFuseFileMessages;
		string thisFuseFileName;
	    private static FXDataBase fxDb;
	    private Product product;
        /// <summary>
        /// Used to track if any modified flags have been set
        /// </summary>
	    public bool WasDirty = false;
        /// <summary>
        /// Initialize a new preset with generic settings.
        /// </summary>
        [Obsolete("A product ID should always be specified.")]
        public Preset()
        {
            SetDefaultPreset();
        }

        public Preset(PresetCapabilities capabilities)
        {
            SetDefaultPreset(capabilities);
        }

        /// <summary>
        /// Initialize a new preset and populate those settings from the provided amp
        /// preset data.
        /// </summary>
        /// <param name="fromAmpInput">Payload of the PC message returned from ePC_READ_CURRENT_USER_BUFFER or ePC_READ_USERPRESET_AT_LOCATION.</param>
        /// <remarks>This will lose the ampId and fw settings.</remarks>
        public Preset(PresetCapabilities capabilities, byte[] fromAmpInput)
        {
            SetDefaultPreset(capabilities);

            // Name bytes sit at offsets 4 to 35, a span of MaxPresetNameLength. Leading NUL bytes
            // are skipped, and the name ends at the first NUL after them, so an all-NUL field
            // gives an empty name. Each byte maps to the char with the same code.
            string presetName = new string(fromAmpInput.Skip(4)
                .Take(MaxPresetNameLength)
                .Select(i => Convert.ToChar(i))
                .SkipWhile(i => i == '\0').TakeWhile(i => i != '\0').ToArray());
            FuseModule.Name = presetName;
			AmpPreset = true;
			// Bytes 3 and 2 are handed to the packer in swapped order. The 16-bit result is cast
			// to a byte, so only its low eight bits survive as PresetNumber.
			byte[] temp = new byte[2];
			temp[0] = fromAmpInput[3];
			temp[1] = fromAmpInput[2];
			PresetNumber =(byte)ByteMacros.HIDBYTES_PACK16(temp);
            // "D2" pads to two digits, e.g. slot 7 gives "07". WriteToFile(string) compares the
            // first two characters of a file name against PresetNumber.
            PresetFilePath = PresetNumber.ToString("D2");
			StorageLocation = MediaLocation.Amp;
        }
        
        /// <summary>
        /// Constructor for handling preset information stored in a fuse file
        /// </summary>
        /// <param name="fromFuseFileRootElement"></param>
        public Preset(XElement fromFuseFileRootElement)
        {
            SetPresetFromFileInput(fromFuseFileRootElement);
            StorageLocation = MediaLocation.PC;
        }

        /// <summary>
        /// Reduces the preset down to just the high-level meta data.
        /// </summary>
        /// <returns></returns>
        public PresetListItem AsPresetListItem()
        {

            // A rating of 0 maps to null. Tags are split on commas and trimmed, so an empty Tags
            // string yields a single empty tag.
            return new PresetListItem
            {
                ProductId = Capabilities.ProductId,
                PresetType = Capabilities.DeviceName,
                Author = FuseModule.Author,
                Description = FuseModule.Description,
                Name = FuseModule.Name,
                Rating = FuseModule.Rating == 0 ? (decimal?)null : FuseModule.Rating,
                WebId = (ulong)FuseModule.JalvavikId,
                Location = StorageLocation,
                Path = PresetFilePath,
                Genres = new List<Genre>{FuseModule.Genre1, FuseModule.Genre2, FuseModule.Genre3},
                Tags = FuseModule.Tags.Split(',').Select(t => t.Trim()).ToList()
            };
        }

        /// <summary>
        /// Loads an FXModule onto the preset as an FX module (i.e. non-amp) based on its FxType
        /// </summary>
        /// <param name="module">The FX Module to load</param>
        public void AssignFxModule(FXModule module)
        {
            // Types outside the five module types are ignored.
            switch (module.FxType)
            {
                case ModuleDbType.eHidAmpType:
                    AmpModule = module;break;
                case ModuleDbType.eHidStompType:
                    StompModule = module; break;
                case ModuleDbType.eHidModType:
                    ModModule = module; break;
                case ModuleDbType.eHidDlyType:
                    DlyModule = module; break;
                case ModuleDbType.eHidRvbType:
                    RvbModule = module; break;
            }
        }
        public void HandleLoadFx(FXModule changedModule)
        {
            // Amplifier and unknown types are ignored; AssignFxModule handles amplifier modules.
            switch (changedModule.FxDbType)
            {
                case FxDbDocFxTypes.DISTORTION:
                    StompModule = changedModule;
                    break;
                case FxDbDocFxTypes.MODULATION:
                    ModModule = changedModule;
                    break;
                case FxDbDocFxTypes.DELAY:
                    DlyModule = changedModule;
                    break;
                case FxDbDocFxTypes.REVERB:
                    RvbModule = changedModule;
                    break;
            }
        }

        /// <summary>
        /// Assigns an FX Parameter to the proper type for this preset.
        /// </summary>
        /// <param name="fxParameter"></param>
        public void AssignFxParam(FxParameter fxParameter)
        {
            // The type must be one of the five module types; any other type returns null and the
            // FxId check throws. Parameters for an empty slot (FxId 0) are dropped.
            FXModule thisModule = getModuleByType(fxParameter.FxType);
            if (thisModule.FxId != 0)
            {
                SetFxParameter(thisModule, fxParameter.ParameterIndex, fxParameter.ParameterValue);
            }
        }

		/// <summary>
		/// Prelim method used to burn many presets to disk
		/// </summary>
		/// <param name="presetNum"></param>
		/// <param name="path"></param>
		public void WriteToFile(ushort presetNum, string path)
		{
			// presetNum 5 gives "05.fuse" inside path. Unlike WriteToFile(string), this overload
			// never derives FuseModule.Name from the file name.
			string presetFilePath = Path.Combine(path, presetNum.ToString("D2") + ".fuse");
			XmlTextWriter writer = new XmlTextWriter(presetFilePath, Encoding.UTF8);

			writer.Formatting = Formatting.Indented;

			WriteToFile(writer);

            PresetFilePath = presetFilePath;
		}

        public void LoadAmpFromFile(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
            using (XmlReader reader = XmlReader.Create(stream))
            {
                XDocument doc = XDocument.Load(reader);
                SetAmpFromFileInput(doc.Root);
            }
        }

        public void LoadAmpFromData(string presetData)
        {
            XDocument doc = XDocument.Parse(presetData);
            SetAmpFromFileInput(doc.Root);
        }

        public void LoadFxFromFile(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
            using (XmlReader reader = XmlReader.Create(stream))
            {
                XDocument doc = XDocument.Load(reader);
                SetFxFromFileInput(doc.Root);
            }
        }

        public void LoadFxFromFile(string fileName, FxDbDocFxTypes fxType)
        {
            using (FileStream stream = File.OpenRead(fileName))
            using (XmlReader reader = XmlReader.Create(stream))
            {
                XDocument doc = XDocument.Load(reader);
                SetFxFromFileInput(doc.Root, fxType);
            }
        }

        public void LoadFxFromData(string presetData)
        {
            XDocument doc = XDocument.Parse(presetData);
            SetFxFromFileInput(doc.Root);
        }

        public void LoadFxFromData(string presetData, FxDbDocFxTypes fxType)
        {
            XDocument doc = XDocument.Parse(presetData);
            SetFxFromFileInput(doc.Root, fxType);
        }

        public void LoadExpPedalFromFile(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
            using (XmlReader reader = XmlReader.Create(stream))
            {
                XDocument doc = XDocument.Load(reader);
                SetExpressionPedalFromFileInput(doc.Root);
            }
        }

        public void LoadExpPedalFromData(string presetData)
        {
            XDocument doc = XDocument.Parse(presetData);
            SetExpressionPedalFromFileInput(doc.Root);
        }

        public void LoadUSBGainFromFile(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
            using (XmlReader reader = XmlReader.Create(stream))
            {
                XDocument doc = XDocument.Load(reader);
                SetUsbGainFromFileInput(doc.Root);
            }
        }

        public void LoadUSBGainFromData(string presetData)
        {
            XDocument doc = XDocument.Parse(presetData);
            SetUsbGainFromFileInput(doc.Root);
        }

        public void LoadFxLoopBypassFromFile(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
            using (XmlReader reader = XmlReader.Create(stream))
            {
                XDocument doc = XDocument.Load(reader);
                SetFxLoopBypassFromFileInput(doc.Root);
            }
        }

        public void LoadFxLoopBypassFromData(string presetData)
        {
            XDocument doc = XDocument.Parse(presetData);
            SetFxLoopBypassFromFileInput(doc.Root);
        }

        public void LoadBandFromFile(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
            using (XmlReader reader = XmlReader.Create(stream))
            {
                XDocument doc = XDocument.Load(reader);
                SetBandFromFileInput(doc.Root);
            }
        }

        public void LoadBandFromData(string presetData)
        {
            XDocument doc = XDocument.Parse(presetData);
            SetBandFromFileInput(doc.Root);
        }

        public void LoadFuseFromFile(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
            using (XmlReader reader = XmlReader.Create(stream))
            {
                XDocument doc = XDocument.Load(reader);
                SetFuseFromFileInput(doc.Root);
            }
        }

        public void SpoolIncomingPresetMessages(byte[] message)
        {
            switch(message[0])
            {
                case (byte)PresetMessageFields.eFX:
                    FXModule incomingModule = new FXModule(Capabilities, message);
                    AssignFxModule(incomingModule);
                    break;
                case (byte)PresetMessageFields.eBAND:
                case (byte)PresetMessageFields.eBAND_NEW:
                    SpoolIncomingBandMessages(message);
                    break;
                case (byte)FuseFileMessageFieldValues.eFILE_DATA: //Part of a whole .fuse file being streamed from the amp
                case (byte)FuseFileMessageFieldValues.eFILE_END:
                case (byte)FuseFileMessageFieldValues.eFILE_START:
                    SpoolIncomingFuseFileMessages(message);
                    break;
            }
        }

        public void SpoolIncomingFuseFileMessages(byte[] fileMessage)
        {
            // A start message always begins a new spool. Data and end messages append to the list
            // it created, so they throw if no start message has been seen on this instance.
            if (fileMessage[0] == (byte)FuseFileMessageFieldValues.eFILE_START)
            {
                incomingFuseFileMessages = new List<byte[]>();
                // Captured before FuseModule is replaced, so the single-message case below can
                // restore the name.
                string presetName = FuseModule.Name;

                //Preset file names are sent from the amp as an array of 8-bit unsigned integers containing the
                //equivalent Unicode character
                string fuseFileName = Encoding.ASCII.GetString(fileMessage.Skip(3).TakeWhile(i => i != 0).ToArray());

                incomingFuseFileMessages.Add(fileMessage);
                //Combine the app data subfolder with the filename of the preset being spooled to ensure thisFuseFileName is valid
                thisFuseFileName = CombineWithinFolder(GlobalStrings.AmpFuseFilesPath, fuseFileName);
                // When byte 2 equals 1, the start message alone is turned into the module and
                // written at once.
                if (fileMessage[2] == Convert.ToByte(true))
                {
                    FuseModule = new FUSEModule(incomingFuseFileMessages);
                    FuseModule.Name = presetName;
                    FuseModule.Author = "G-DEC 3";
                    FuseModule.WriteFuseFile(thisFuseFileName);
                }
            }
            else
            {
                incomingFuseFileMessages.Add(fileMessage);
                if (fileMessage[0] == (byte)FuseFileMessageFieldValues.eFILE_END)
                {
                    // The end message is added to the list before the module is built. The name is
                    // not restored here, unlike the single-message start branch.
                    FuseModule = new FUSEModule(incomingFuseFileMessages);
                    FuseModule.WriteFuseFile(thisFuseFileName);
                }
            }
        }

        private static string CombineWithinFolder(string baseFolder, string fileName)
        {
            string combined = Path.Combine(baseFolder, fileName);
            // An empty base folder is resolved against the current directory.
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            // The trailing separator keeps a sibling such as "Presets2" from passing the prefix
            // test for "Presets". The comparison ignores case.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(combined);
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("Preset file name does not lie inside the preset folder.");
            }
            // Returns the combined path as given, not the normalized full path used for the check.
            return combined;
        }

        /// <summary>
        /// Assigns a portion of an incoming band Fuse file to a list to be processed later
        /// </summary>
        /// <param name="message">The portion of Fuse file just read.</param>
        public void SpoolIncomingBandMessages(byte[] message)
        {
            switch (message[0])
            {
                // eBAND_NEW opens a multi-part band transfer. Further eBAND_NEW messages before
                // the closing eBAND keep appending to the same list rather than restarting it.
                case (byte)PresetMessageFields.eBAND_NEW:
                    if(!_b_expectWholeBandInfo){
                        bandModuleMessages = new List<byte[]>();
                    }
                    _b_expectWholeBandInfo = true;
                    bandModuleMessages.Add(message);
                    break;
                // An eBAND after eBAND_NEW closes the transfer and builds a new BandModule from
                // all the parts. A lone eBAND patches the existing Band, so Band must be non-null
                // at that point.
                case (byte)PresetMessageFields.eBAND:
                    if (_b_expectWholeBandInfo)
                    {
                        bandModuleMessages.Add(message);
                        Band = new BandModule(bandModuleMessages);
                        _b_expectWholeBandInfo = false;
                    }
                    else
                    {
                        Band.BandStructFromAmpCommand(message);
                    }
                    break;
            }
        }

	    public static FXDataBase FxDb
	    {
		    get
		    {
		        return fxDb;
		    }
	    }
		
        /// <summary>
        /// Singleton constructor, only one database object is needed per application instance
        /// </summary>
        /// <param name="fxdbString">Database string either created or read from a file</param>
        public static void CreateFxDbInstance(string fxdbString)
        {
            // Only the first call loads the database. Later calls are ignored, even with different
            // XML.
            if (fxDb == null)
            {
                using (TextReader tr = new StringReader(fxdbString))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(FXDataBase));
                    using (XmlReader xmlReader = XmlReader.Create(tr))
                    {
                        fxDb = xs.Deserialize(xmlReader) as FXDataBase;
                    }
                }
            }
        }

        public static FxRuleSet FxRules { get; private set; }

        /// <summary>
        /// Singleton constructor, only one database object is needed per application instance
        /// </summary>
        /// <param name="rulesXml">Rules string either created or read from a file</param>
        public static void CreateFxRulesInstance(string rulesXml)
        {
            // Unlike the database, each call replaces FxRules. DTDs are parsed, but with no
            // resolver no external entity or DTD file is fetched.
            using (TextReader tr = new StringReader(rulesXml))
            {
                XmlSerializer xs = new XmlSerializer(typeof(FxRuleSet));
                using (XmlReader xmlReader = XmlReader.Create(tr, new XmlReaderSettings() { DtdProcessing = DtdProcessing.Parse, XmlResolver = null }))
                {
                    FxRules = xs.Deserialize(xmlReader) as FxRuleSet;
                }
            }
        }
	    
        private FXModule getModuleByType(ModuleDbType moduleDbType)
        {
            switch (moduleDbType)
            {
                case ModuleDbType.eHidAmpType:
                    return AmpModule;
                case ModuleDbType.eHidStompType:
                    return StompModule;
                case ModuleDbType.eHidModType:
                    return ModModule;
                case ModuleDbType.eHidDlyType:
                    return DlyModule;
                case ModuleDbType.eHidRvbType:
                    return RvbModule;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Initializes the preset from a file input
        /// </summary>
        /// <param name="fromPresetFilePath"></param>
        public Preset(string fromPresetFilePath)
        {
			AmpPreset = false;
			PresetFilePath = fromPresetFilePath;

			string presetData = File.ReadAllText(fromPresetFilePath);
            XDocument doc = XDocument.Parse(fixDoubleEncodedXml(presetData));
            SetPresetFromFileInput(doc.Root);
			StorageLocation = MediaLocation.PC;

		    // Files that need migration are rewritten in place during construction.
		    // WriteToFile(string) may also reset FuseModule.Name from the file name.
		    if (this.WasDirty)
		    {
                WriteToFile(fromPresetFilePath);
		    }
        }

        public Product Product
        {
            get
            {
                // Cached on first non-null lookup, so a later change to ProductId keeps returning
                // the earlier product. FxDb must have been created before the first access.
                if (product == null)
                {
                    product = FxDb.Product.FirstOrDefault(p => p.ID == Capabilities.FxDbId);
                }
                return product;
            }
        }
        /// <summary>
        /// Just like the parent constructor, but allows for propogating productId to the preset
        /// </summary>
        /// <param name="fromPresetFilePath"></param>
        /// <param name="productId"></param>
        public Preset(string fromPresetFilePath, int productId)
        {
            ProductId = productId;
            AmpPreset = false;
            PresetFilePath = fromPresetFilePath;

            string presetData = File.ReadAllText(fromPresetFilePath);
            XDocument doc = XDocument.Parse(fixDoubleEncodedXml(presetData));
            SetPresetFromFileInput(doc.Root);
            StorageLocation = MediaLocation.PC;

            if (this.WasDirty)
            {
                WriteToFile(fromPresetFilePath);
            }
        }

        /// <summary>
        /// Initializes the preset from a loaded document
        /// </summary>
        /// <param name="fromFuseFileDocument"></param>
        public Preset(XDocument fromFuseFileDocument)
        {
            SetPresetFromFileInput(fromFuseFileDocument.Root);
            StorageLocation = MediaLocation.PC;
        }

		/// <summary>
		/// Full path of the filename. This can also be used to store the file name for providing to OSCommands.
		/// </summary>
		[DataMember(Order = 1)]
		public String PresetFilePath { get; set; }

		/// <summary>
		/// Used internally. If PresetFilePath is for an amp preset, this is the preset slot number on the amp.
		/// </summary>
		[DataMember(Order = 2)]
		public Byte PresetNumber { get; set; }

        /// <summary>
        /// True if this preset was read from the amp, false if it was loaded from a file
        /// </summary>
		[DataMember(Order = 3)]
		public Boolean AmpPreset { get; set; }

		[DataMember(Order = 4)]
		public FXModule AmpModule { get; set; }

		[DataMember(Order = 5)]
		public FXModule StompModule { get; set; }

		[DataMember(Order = 6)]
		public FXModule ModModule { get; set; }

		[DataMember(Order = 7)]
		public FXModule DlyModule { get; set; }

		[DataMember(Order = 8)]
		public FXModule RvbModule { get; set; }

		[DataMember(Order = 9)]
		public BandModule Band { get; set; }

		[DataMember(Order = 10)]
		public FUSEModule FuseModule { get; set; }

        /// <summary>
        /// The location that this preset is currently stored at.
        /// </summary>
		[DataMember(Order = 11)]
		public MediaLocation StorageLocation { get; set; }

        /// <summary>
        /// The HID/usb Product ID associated with this preset
        /// </summary>
		[DataMember(Order = 12)]
		public Int32 ProductId { get; set; }

        /// <summary>
        /// Human readable product name to store in the Fuse file
        /// </summary>
		[DataMember(Order = 13)]
		public String DeviceName { get; set; }
        /// <summary>
        /// Looked up from ProductId on every access. Setting ProductId therefore changes at once
        /// which XML sections are read and written.
        /// </summary>
        public PresetCapabilities Capabilities { get { return PresetCapabilities.LookupByProductId(ProductId); } }

        /// <summary>
        /// True if the preset has been changed since the last load or preset was generated.
        /// </summary>
		[DataMember(Order = 14)]
		public Boolean IsModified { get; set; }

        /// <summary>
        /// USB Gain setting
        /// </summary>
        [DataMember(Order = 15)]
        public byte UsbGain { get; set; }

        /// <summary>
        /// Container for expression pedal "A" settings
        /// </summary>
        [DataMember(Order = 16)]
        public ExpressionPedalModule FirstExpressionModule { get; set; }

        /// <summary>
        /// Container for expression pedal "B" settings.
        /// </summary>
        [DataMember(Order = 17)]
        public ExpressionPedalModule SecondExpressionModule { get; set; }

        /// <summary>
        /// Is the FX loop bypassed (thus having no effect) or active?
        /// </summary>
        [DataMember(Order = 18)]
        public bool FxLoopStatus { get; set; }

        /// <summary>
        /// Stores the Volume Heel Down/Bypass level.
        /// </summary>
        [DataMember(Order = 19)]
        public ushort VolumeHeel { get; set; }

        /// <summary>
        /// Stores the Volume Toe Down/Active level.
        /// </summary>
        [DataMember(Order = 20)]
        public ushort VolumeToe { get; set; }

        /// <summary>
        /// The amplifier is excluded, so position searches consider only these four modules.
        /// </summary>
        public IEnumerable<FXModule> FxModules
        {
            get
            {
                yield return StompModule;
                yield return ModModule;
                yield return DlyModule;
                yield return RvbModule;
            }
        }

        /// <summary>
        /// Pull the module associated with the specified type for this preset
        /// </summary>
        /// <param name="moduleDbType"></param>
        /// <returns></returns>
        public FXModule GetModuleById(ModuleDbType moduleDbType)
	    {
	        // Unknown ModuleDbType values fall back to AMPLIFIER, so they return AmpModule rather
	        // than null.
	        return GetModuleById(Preset.FindFxDbDocFxType(moduleDbType));
	    }

        public FXModule GetModuleById(FxDbDocFxTypes moduleType)
	    {
            switch (moduleType)
            {
	            case FxDbDocFxTypes.AMPLIFIER:
	                return AmpModule;
	            case FxDbDocFxTypes.DISTORTION:
	                return StompModule;
	            case FxDbDocFxTypes.MODULATION:
	                return ModModule;
	            case FxDbDocFxTypes.DELAY:
	                return DlyModule;
	            case FxDbDocFxTypes.REVERB:
	                return RvbModule;
	        }
	        return null;
	    }

        /// <summary>
        /// Sets a module's parameter value and clears chained settings if validation errors occured.
        /// </summary>
        /// <param name="moduleType">Module to update</param>
        /// <param name="paramIndex">Zero based index of the parameter to update</param>
        /// <param name="paramValue">New value of the parameter</param>
        public void SetFxParameter(FxDbDocFxTypes moduleType, byte paramIndex, ushort paramValue)
        {
            IList<byte> discard = null;
            SetFxParameter(moduleType, paramIndex, paramValue, ref discard);
        }

        /// <summary>
        /// Sets a module's parameter value and clears chained settings if validation errors occured.
        /// </summary>
        /// <param name="moduleType">Module to update</param>
        /// <param name="paramIndex">Zero based index of the parameter to update</param>
        /// <param name="paramValue">New value of the parameter</param>
        /// <param name="suppressedParameters">Indexes of the parameters initially provided but cleared due to validation errors</param>
        public void SetFxParameter(FxDbDocFxTypes moduleType, byte paramIndex, ushort paramValue, ref IList<byte> suppressedParameters)
        {
            FXModule module = this.GetModuleById(moduleType);
            if(module == null)
            { throw new ArgumentOutOfRangeException("moduleType", "Invalid module type provided"); }

            SetFxParameter(module, paramIndex, paramValue, ref suppressedParameters);
        }

        /// <summary>
        /// Sets a module's parameter value and clears chained settings if validation errors occured.
        /// </summary>
        /// <param name="module">Module to update</param>
        /// <param name="paramIndex">Zero based index of the parameter to update</param>
        /// <param name="paramValue">New value of the parameter</param>
        public void SetFxParameter(FXModule module, byte paramIndex, ushort paramValue)
        {
            IList<byte> discard = null;
            module.SetFxParameter(paramIndex, paramValue, this.Capabilities, false, ref discard);
        }

        /// <summary>
        /// Sets a module's parameter value and clears chained settings if validation errors occured.
        /// </summary>
        /// <param name="module">Module to update</param>
        /// <param name="paramIndex">Zero based index of the parameter to update</param>
        /// <param name="paramValue">New value of the parameter</param>
        /// <param name="force">True to manually set the parameter regardless of reverse reference counts</param>
        public void SetFxParameter(FXModule module, byte paramIndex, ushort paramValue, bool force)
        {
            IList<byte> discard = null;
            module.SetFxParameter(paramIndex, paramValue, this.Capabilities, force, ref discard);
        }

        /// <summary>
        /// Sets a module's parameter value and clears chained settings if validation errors occured.
        /// </summary>
        /// <param name="module">Module to update</param>
        /// <param name="paramIndex">Zero based index of the parameter to update</param>
        /// <param name="paramValue">New value of the parameter</param>
        public void SetFxParameter(FXModule module, byte paramIndex, ushort paramValue, ref IList<byte> suppressedParameters)
        {
            module.SetFxParameter(paramIndex, paramValue, this.Capabilities, false, ref suppressedParameters);
        }

        /// <summary>
        /// Sets a module's parameter value and clears chained settings if validation errors occured.
        /// </summary>
        /// <param name="module">Module to update</param>
        /// <param name="param">Parameter being set</param>
        /// <param name="paramValue">New value of the parameter</param>
        public void SetFxParameter(FXModule module, FxParameter param, ushort paramValue)
        {
            IList<byte> discard = null;
            module.SetFxParameter(param, paramValue, this.Capabilities, false, ref discard);
        }

        /// <summary>
        /// Sets a module's parameter value and clears chained settings if validation errors occured.
        /// </summary>
        /// <param name="module">Module to update</param>
        /// <param name="param">Parameter being set</param>
        /// <param name="paramValue">New value of the parameter</param>
        /// <param name="suppressedParameters">Indexes of the parameters initially provided but cleared due to validation errors</param>
        public void SetFxParameter(FXModule module, FxParameter param, ushort paramValue, ref IList<byte> suppressedParameters)
        {
            module.SetFxParameter(param, paramValue, this.Capabilities, false, ref suppressedParameters);
        }


        /// <summary>
        /// Searches the FXModules collection for the first available free, unused position, the SEARCH IS RESTRICTED based on the minLocation and maxLocation params.
        /// </summary>
        /// <param name="preferredLocation">starting position</param>
        /// <param name="minLocation">Minimum location.</param>
        /// <param name="maxLocation">Max location.</param>
        /// <returns></returns>
        public int FindAvailableFxPosition(FXModule module, int preferredLocation, int minLocation, int maxLocation)
        {
            bool foundLocation = false;
            int i;
            
            // Searches upward from the preferred slot to maxLocation first, then downward to
            // minLocation. Empty modules (FxId 0) and the module being placed never count as
            // occupying a slot. If no slot is free either way, the result is minLocation - 1.
            for (i = preferredLocation; i <= maxLocation; ++i)
            {
                if (!FxModules.Any(m => m.FxId != 0 && m.ModulePosition == i && m != module)) // if we are at a location with no modules in it then use this position
                {
                    foundLocation = true;
                    break;
                }                    
            }
            
            if (!foundLocation) // did not find location in the further positions, search backwards
            {
                for (i = preferredLocation - 1; i >= minLocation; --i)
                {
                    if (!FxModules.Any(m => m.FxId != 0 && m.ModulePosition == i && m != module)) // found space
                    {
                        break;
                    }                    
                }
            } 

            return i;
        }  

        /// <summary>
        /// Converts between the actual three FX types and the internal HID position types by the type of FX
        /// </summary>
        /// <param name="fxtype">The module type to convert</param>
        /// <returns></returns>
        public static FxDbDocFxTypes FindFxDbDocFxType(ModuleDbType fxtype)
        {
	        switch(fxtype)
	        {
	            case ModuleDbType.eHidAmpType:
	                return FxDbDocFxTypes.AMPLIFIER;
	            case ModuleDbType.eHidStompType:
	                return FxDbDocFxTypes.DISTORTION;
	            case ModuleDbType.eHidModType:
	                return FxDbDocFxTypes.MODULATION;
	            case ModuleDbType.eHidDlyType:
	                return FxDbDocFxTypes.DELAY;
	            case ModuleDbType.eHidRvbType:
	                return FxDbDocFxTypes.REVERB;
                // Unknown types map to the amplifier rather than throwing; FindModuleDbType does
                // the same in reverse.
                default:
                    return FxDbDocFxTypes.AMPLIFIER;
	        }
        }

        /// <summary>
        /// Converts between the actual three FX types and the internal HID position types by the type of FX
        /// </summary>
        /// <param name="fxtype">The module type to convert</param>
        /// <returns></returns>
        public static ModuleDbType FindModuleDbType(FxDbDocFxTypes fxtype)
        {
	        switch(fxtype)
	        {
	            case FxDbDocFxTypes.AMPLIFIER:
	                return ModuleDbType.eHidAmpType;
	            case FxDbDocFxTypes.DISTORTION:
	                return ModuleDbType.eHidStompType;
	            case FxDbDocFxTypes.MODULATION:
	                return ModuleDbType.eHidModType;
	            case FxDbDocFxTypes.DELAY:
	                return ModuleDbType.eHidDlyType;
	            case FxDbDocFxTypes.REVERB:
	                return ModuleDbType.eHidRvbType;
                default:
                    return ModuleDbType.eHidAmpType;
	        }
        }

        public bool CheckForValidFxId(string presetFileName, FxDbDocFxTypes fxType)
        {
            string presetData = File.ReadAllText(presetFileName);
            XDocument doc = XDocument.Parse(fixDoubleEncodedXml(presetData));
            XElement currentFxModule = null;
            switch (fxType)
            {
                case FxDbDocFxTypes.AMPLIFIER:
                    currentFxModule = doc.Root.Element("Amplifier").Element("Module");
                    break;
                case FxDbDocFxTypes.DISTORTION:
                    currentFxModule = doc.Root.Element("FX").Element("Stompbox").Element("Module");
                    break;
                case FxDbDocFxTypes.MODULATION:
                    currentFxModule = doc.Root.Element("FX").Element("Modulation").Element("Module");
                    break;
                case FxDbDocFxTypes.DELAY:
                    currentFxModule = doc.Root.Element("FX").Element("Delay").Element("Module");
                    break;
                case FxDbDocFxTypes.REVERB:
                    currentFxModule = doc.Root.Element("FX").Element("Reverb").Element("Module");
                    break;
            }
            // Throws if the file lacks the section for fxType or its ID attribute, or if FxDb has
            // no product for this FxDbId. Only an unknown module ID yields false.
            ushort FxId = Convert.ToUInt16(currentFxModule.Attribute("ID").Value);
            var checkId = FxDb.Product.First(p => p.ID == Capabilities.FxDbId)
                                      .GetModuleById(fxType).Module.FirstOrDefault(m => m.ID == FxId);
            if(checkId == null)
            { return false; }
            return true;
        }

        public void FixGDECXmlTag(string presetFileName)
        {
            string presetData = File.ReadAllText(presetFileName);
            XDocument doc = XDocument.Parse(fixDoubleEncodedXml(presetData));
            var amplifier = doc.Root.Attribute("amplifier");
            var prodId = doc.Root.Attribute("ProductId");
            ushort prodIdValue;
            // Rewrites the file only for the G-DEC product id together with the exact "G-DEC 3.0"
            // label. Any other file is left untouched.
            if(prodId != null && UInt16.TryParse(prodId.Value, out prodIdValue) && prodIdValue == PresetCapabilities.GdecCapabilities.ProductId &&
                amplifier != null && amplifier.Value == "G-DEC 3.0")
            {
                doc.Root.SetAttributeValue("amplifier", PresetCapabilities.GdecCapabilities.DeviceName);
                WriteToFile(presetFileName,doc);
            }
        }
		#region Initial Loading Functions

        [Obsolete("A product ID should always be specified.")]
        private void SetDefaultPreset()
        {
            SetDefaultPreset(PresetCapabilities.GdecCapabilities);
        }

        private void SetDefaultPreset(PresetCapabilities capabilities)
        {
            ProductId = capabilities.ProductId;
            DeviceName = capabilities.DeviceName;
            AmpPreset = false; // default to file preset
            PresetFilePath = "New Preset";
            StorageLocation = MediaLocation.PC;

            AmpModule = new FXModule(capabilities, FxDbDocFxTypes.AMPLIFIER, capabilities.DefaultAmpId);
            int position = 0;
            // Orderable products get positions 0, 1, 2 and 3 for stomp, mod, delay and reverb.
            // Otherwise all four share position 0. The closure captures position, so the order of
            // the calls below fixes the numbering.
            Func<int> moduleOrder = capabilities.HasOrderableFxModules ? new Func<int>(() => position++) : new Func<int>(() => position);
            StompModule = new FXModule(capabilities, FxDbDocFxTypes.DISTORTION, 0, moduleOrder());
            ModModule = new FXModule(capabilities, FxDbDocFxTypes.MODULATION, 0, moduleOrder());
            DlyModule = new FXModule(capabilities, FxDbDocFxTypes.DELAY, 0, moduleOrder());
            RvbModule = new FXModule(capabilities, FxDbDocFxTypes.REVERB, 0, moduleOrder());
            Band = new BandModule();

            FuseModule = new FUSEModule();

            // These flags read the Capabilities property while the modules above use the
            // parameter. They agree only because ProductId was just set from the same
            // capabilities.
            if (Capabilities.SupportsFxBypassLoop)
            {
                FxLoopStatus = false;
            }

            if (Capabilities.AllowsExpressionPedal)
            {
                FirstExpressionModule = new ExpressionPedalModule();
                SecondExpressionModule = new ExpressionPedalModule((ushort)1);
            }

            if (Capabilities.SupportsUsbGainControl)
            {
                UsbGain = 0;
            }
        }

        private void SetPresetFromFileInput(XElement fromFileInput)
        {
            XAttribute productId = fromFileInput.Attribute("ProductId");
            ushort value;
            // An id already set, as by the two-argument path constructor, wins over the file's
            // attribute. The attribute is used only when the current id has no capabilities. A
            // missing or unparsable attribute always forces MissingCapabilities, overriding even
            // an id passed in.
            if (productId != null && ushort.TryParse(productId.Value, out value))
            {
                if(this.Capabilities == null)
                { ProductId = value; }
            }
            else
            {
                ProductId = PresetCapabilities.MissingCapabilities.ProductId;
            }

            XAttribute device = fromFileInput.Attribute("amplifier");
            if (device != null)
            {
                DeviceName = device.Value;
            }
            else if(ProductId == PresetCapabilities.GdecCapabilities.ProductId)
            {
                DeviceName = DeviceCapabilities.GDECCapabilities.DeviceFirmwareName;
            }
            else if(ProductId == PresetCapabilities.MustangV1Capabilities.ProductId)
            {
                DeviceName = PresetCapabilities.MustangV1Capabilities.DeviceName;
            }
			// ProductId must be settled above before these run, because each section is parsed
			// with Capabilities. FX modules load before the expression pedals, because the first
			// pedal writes its parameter index onto one of those modules.
			SetAmpFromFileInput(fromFileInput);
			SetFxFromFileInput(fromFileInput);
            SetBandFromFileInput(fromFileInput);
            SetFuseFromFileInput(fromFileInput);

            if (Capabilities.AllowsExpressionPedal)
            {
                SetExpressionPedalFromFileInput(fromFileInput);
            }

            if (Capabilities.SupportsUsbGainControl)
            {
                SetUsbGainFromFileInput(fromFileInput);
            }

            if(Capabilities.SupportsFxBypassLoop)
            {
                SetFxLoopBypassFromFileInput(fromFileInput);
            }
        }

        private void SetUsbGainFromFileInput(XElement fromFileInput)
        {
            XElement gain = fromFileInput.Element("UsbGain");
            if (gain != null)
            {
                // Convert.ToByte throws for text that is not a number from 0 to 255.
                UsbGain = Convert.ToByte(gain.Value);
            }
            else
            {
                UsbGain = 0;
            }
        }

        private void SetFxLoopBypassFromFileInput(XElement fromFileInput)
        {
            XElement fxLoop = fromFileInput.Element("FxLoopBypass");
            if (fxLoop != null)
            {
                // Convert.ToBoolean accepts only "True" or "False" in any letter case, not "1" or
                // "0".
                FxLoopStatus = Convert.ToBoolean(fxLoop.Value);
            }
            else
            {
                FxLoopStatus = false;
            }
        }

        private void SetAmpFromFileInput(XElement fromFileInput)
        {
            AmpModule = new FXModule(Capabilities, fromFileInput.Element("Amplifier"));
            AmpModule.IsModified = true;
        }

        private void SetFxFromFileInput(XElement fromFileInput)
        {
            XElement fxFromFile = fromFileInput.Element("FX");
            StompModule = new FXModule(Capabilities, fxFromFile.Element("Stompbox"));
            StompModule.IsModified = true;
			ModModule = new FXModule(Capabilities, fxFromFile.Element("Modulation"));
            ModModule.IsModified = true;
			DlyModule = new FXModule(Capabilities, fxFromFile.Element("Delay"));
            DlyModule.IsModified = true;
            // WasDirty is only ever set to true during loading, never cleared. One dirty delay
            // module is enough to trigger the write-back in the path constructors.
            if (DlyModule.WasDirty) // we latch here so that it only triggers one
            {
                this.WasDirty = true;
            }
			RvbModule = new FXModule(Capabilities, fxFromFile.Element("Reverb"));
			RvbModule.IsModified = true;
        }

        private void SetFxFromFileInput(XElement fromFileInput, FxDbDocFxTypes fxType)
        {
            XElement fxFromFile = fromFileInput.Element("FX");
            switch(fxType)
            {
                case FxDbDocFxTypes.DISTORTION:
                    StompModule = new FXModule(Capabilities, fxFromFile.Element("Stompbox"));
                    StompModule.IsModified = true;
                    break;
                case FxDbDocFxTypes.MODULATION:
                    ModModule = new FXModule(Capabilities, fxFromFile.Element("Modulation"));
                    ModModule.IsModified = true;
                    break;
                case FxDbDocFxTypes.DELAY:
                    DlyModule = new FXModule(Capabilities, fxFromFile.Element("Delay"));
                    DlyModule.IsModified = true;
                    if (DlyModule.WasDirty) // we latch here so that it only triggers one
                    {
                        this.WasDirty = true;
                    }
                    break;
                case FxDbDocFxTypes.REVERB:
                    RvbModule = new FXModule(Capabilities, fxFromFile.Element("Reverb"));
                    RvbModule.IsModified = true;
                    break;
            }
        }

        private void SetBandFromFileInput(XElement fromFileInput)
        {
            this.Band = new BandModule(fromFileInput.Element("Band"));
        }

        private void SetFuseFromFileInput(XElement fromFileInput)
        {
            XElement fuseFileInfo = fromFileInput.Element("FUSE");
            this.FuseModule = new FUSEModule(fuseFileInfo);
            // An empty FUSE element marks the preset dirty, so the path constructors rewrite the
            // file with a full FUSE section. A missing FUSE element throws here.
            if(fuseFileInfo.Nodes().Count() == 0)
            {
                WasDirty = true; // an in place migration for older Fuse 2 presets, written once the preset is loaded
            }
        }

        private void SetExpressionPedalFromFileInput(XElement fromFileInput)
        {
            XElement expressionData = fromFileInput.Element("FirstExpressionPedal");
            if (expressionData != null)
            {
                FirstExpressionModule = new ExpressionPedalModule(expressionData);
                // The first pedal's parameter index is stored on the associated FX module, the
                // second pedal's on the pedal itself. AsXmlDocument reads them back from the same
                // places, so both sides must change together. When a type is associated, the
                // ParameterIndex attribute is required.
                if (FirstExpressionModule.AssociatedFxModuleType != null)
                {
                    byte paramIndex = Convert.ToByte(expressionData.Attribute("ParameterIndex").Value);
                    this.GetModuleById(FirstExpressionModule.AssociatedFxModuleType.Value).ExpressionPedalParameterIndex = paramIndex;
                }
            }
            else
            {
                FirstExpressionModule = new ExpressionPedalModule();
            }

            // The second pedal is read whenever pedals are allowed, even for products without dual
            // pedals, where AsXmlDocument never writes it. If it is absent, the pedal built with 1
            // is used.
            expressionData = fromFileInput.Element("SecondExpressionPedal");
            if (expressionData != null)
            {
                SecondExpressionModule = new ExpressionPedalModule(expressionData);
                if (SecondExpressionModule.AssociatedFxModuleType != null)
                {
                    byte paramIndex = Convert.ToByte(expressionData.Attribute("ParameterIndex").Value);
                    SecondExpressionModule.GenericIndex = paramIndex;
                }
            }
            else
            {
                SecondExpressionModule = new ExpressionPedalModule((ushort)1);
            }
        }
        #endregion

        #region File Output and Updating Mechanism

        public void WriteToFile(string fileName)
        {
            //Take filename excluding extension
            var info = new FileInfo(fileName);
            // The file name must have at least three characters, or Substring throws. The first
            // three are compared against each product's preset file prefix.
            string presetPrefix = info.Name.Substring(0, 3);
            string name = Path.GetFileNameWithoutExtension(fileName);
            //If file is being named with one of the device prefixes take it OFF, and set the name
            if (presetPrefix == PresetCapabilities.GdecCapabilities.PresetFilenamePrefix ||
                presetPrefix == PresetCapabilities.MustangV1Capabilities.PresetFilenamePrefix ||
                presetPrefix == PresetCapabilities.MustangV2Capabilities.PresetFilenamePrefix ||
                presetPrefix == PresetCapabilities.BroncoCapabilities.PresetFilenamePrefix ||
                presetPrefix == PresetCapabilities.SuperChampCapabilities.PresetFilenamePrefix ||
                presetPrefix == PresetCapabilities.MustangFloorCapabilities.PresetFilenamePrefix ||
                presetPrefix == PresetCapabilities.PassportMiniCapabilities.PresetFilenamePrefix
                )
            {
                // The name becomes the file name without its extension and without the
                // three-character prefix.
                FuseModule.Name = name.Remove(0, 3);
            }
            else //if the first two chars are the preset number strip the prefix, if they are not numbers take the whole name as preset name
            {
                try
                {
                    // A prefix such as "07_" gives 7. The prefix is stripped only when that value
                    // equals PresetNumber; otherwise FuseModule.Name is left unchanged. A
                    // non-numeric prefix throws FormatException, and then the whole name is used.
                    if (Convert.ToByte(presetPrefix.Remove(2, 1)) == PresetNumber)
                    {
                        FuseModule.Name = name.Remove(0, 3);
                    }
                }
                catch (FormatException)
                {
                    FuseModule.Name = name;
                }
            }
            // File.Create truncates an existing file.
            using (FileStream fs = File.Create(fileName))
            using (XmlWriter writer = XmlWriter.Create(fs, new XmlWriterSettings() { Indent = true, NewLineChars = "\r\n" }))
            {

                WriteToFile(writer);
                // Set only after the document was written without throwing.
                PresetFilePath = fileName;
            }
        }

		private void WriteToFile(XmlWriter writer)
		{
			writer.WriteStartDocument();

            //Write the document as a whole :O
            AsFileOutput().WriteTo(writer);

			writer.WriteEndDocument();

			// Closes the writer passed in. This includes the XmlTextWriter from
			// WriteToFile(ushort, string), which has no using block of its own.
			writer.Close();
        }

        private void WriteToFile(string presetFileName, XDocument doc)
        {
            using (FileStream fs = File.Create(presetFileName))
            using (XmlWriter writer = XmlWriter.Create(fs, new XmlWriterSettings() { Indent = true, NewLineChars = "\r\n" }))
            {
                writer.WriteStartDocument();

                //Write the document as a whole :O
                doc.Root.WriteTo(writer);

                writer.WriteEndDocument();

                writer.Close();
                PresetFilePath = presetFileName;
            }
        }

        /// <summary>
        /// Takes all the amp elements and creates an xml entry so it can be written to an .fuse file
        /// </summary>
        public XElement AsFileOutput()
        {
            return AsXmlDocument().Root;
        }

        public XDocument AsXmlDocument()
        {
            // Both attributes come from Capabilities, not from the DeviceName property, so a
            // device name read from a file is not written back.
            XDocument doc = new XDocument(new XElement("Preset", new XAttribute("amplifier", Capabilities.DeviceName), new XAttribute("ProductId", Capabilities.ProductId),
                                                                    AmpModule.AsFileOutput(),
                                                                    new XElement("FX",
                                                                            StompModule.AsFileOutput(),
                                                                            ModModule.AsFileOutput(),
                                                                            DlyModule.AsFileOutput(),
                                                                            RvbModule.AsFileOutput()
                                                                        ),
                                                                        this.Band.AsFileOutput(),
                                                                        this.FuseModule.AsFileOutput()
                                                                   )
                                         );
            
            // Gated by the same capability flags that SetPresetFromFileInput checks when reading.
            if(Capabilities.AllowsExpressionPedal)
            {
                XElement exp = FirstExpressionModule.AsFileOutput();
                if(FirstExpressionModule.AssociatedFxModuleType != null)
                {
                    exp.Add(new XAttribute("ParameterIndex", Convert.ToString(GetModuleById(FirstExpressionModule.AssociatedFxModuleType.Value).ExpressionPedalParameterIndex)));
                }
                else
                {
                    exp.Add(new XAttribute("ParameterIndex", "0"));
                }
                doc.Root.Add(exp);

                if (Capabilities.SupportsDualExpressionPedals)
                {
                    exp = SecondExpressionModule.AsFileOutput();
                    if (SecondExpressionModule.AssociatedFxModuleType != null)
                    {
                        exp.Add(new XAttribute("ParameterIndex", Convert.ToString(SecondExpressionModule.GenericIndex)));
                    }
                    else
                    {
                        exp.Add(new XAttribute("ParameterIndex", "0"));
                    }
                    doc.Root.Add(exp);
                }
            }

            if (Capabilities.SupportsUsbGainControl)
            {
                XElement gain = GainAsFileOutput();
                doc.Root.Add(gain);
            }

            if(Capabilities.SupportsFxBypassLoop)
            {
                doc.Root.Add(FxLoopBypassAsFileOutput());
            }

            return doc;
        }

        private XElement GainAsFileOutput()
        {
            return new XElement("UsbGain", UsbGain);
        }

        private XElement FxLoopBypassAsFileOutput()
        {
            return new XElement("FxLoopBypass",FxLoopStatus);
        }

        private string fixDoubleEncodedXml(string originalXml)
        {
            // Undoes one level of double escaping. "&amp;amp;" becomes "&amp;", and "&amp;#x41;"
            // becomes "&#x41;". "&amp;apos;" becomes a literal apostrophe instead of "&apos;". Any
            // other "&amp;" sequence is left alone, so "R&amp;B" still parses as "R&B".
            return Regex.Replace(originalXml, "&amp;(?<entityContent>(amp)|(quot)|(apos)|(lt)|(gt)|(#x?[0-9a-fA-F]+));", match =>
            {
                var entityContent = match.Groups["entityContent"].Value;
                switch (entityContent)
                {
                    case "apos":
                        return "'";
                    default:
                        return "&" + entityContent + ";";
                }
            });
        }

        #endregion
    }
}
