/*
 * Drives a Mustang Mini amplifier through a communication layer, choosing its connection mode from
 * the USB product id and restoring a backup folder onto the amp. The constructor attaches message
 * handlers and initialises the layer. SendRestore then reads amp presets, amp settings files,
 * system settings and effect presets from disk and queues them between a backup request and a
 * restore request. SaveFxPresetToAmp and GetSystemSettings build the messages that restore uses
 * for effect presets and system settings. Two events report each restored preset to listeners.
 */
namespace Jalvavik.Fuse.DevComms
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    using NLog;

    using Jalvavik.Fuse.SoldaTor;
    using Jalvavik.Fuse.GeneralUtil;
    using Jalvavik.Fuse.Messages.EffectsKnobs;
    using Jalvavik.Fuse.DevComms.Events;
    using Jalvavik.Fuse.DevComms.Messages;
    using Jalvavik.Fuse.PresetLib;

    /// <summary>
    /// These are the two product ids this class handles, 16 for normal operation and 17 for the
    /// boot loader, and they match the constructor branches.
    /// </summary>
    [DevicePid(16)]
    [DevicePid(17)]
    public class MustangMiniDevice : MustangDevice
    {
        private static Logger _logger = LogManager.GetCurrentClassLogger();

        public override string DefaultFirmwarePath
        {
            get 
            {
                // The path is built by plain concatenation, so DEFAULT_FIRMWARE_BASE_PATH must end
                // with a separator, giving base followed by MustangMini/MustangMini.upd.
                return GlobalStrings.DEFAULT_FIRMWARE_BASE_PATH + "MustangMini" + Path.DirectorySeparatorChar + "MustangMini.upd";
            }
        }

        public MustangMiniDevice(ICommunicationLayer commLayer, short pid)
            : base(commLayer, pid)
        {
            // Product id 16 is the running amp: four handlers are attached, the layer is
            // initialised in endpoint-writer mode and the serial number is read; ids other than 16
            // and 17 set up nothing in this constructor.
            if (pid == 16)
            {
                OperationalMode = ConnectionState.AudioHID;
                _logger.Debug("Connected to Mustang Mini in AudioHID mode");

                HandshakeReceived += new EventHandler<DeviceMessageEventArgs<HandshakeMessage>>(handleHandshakeReceived);

                SyncStarted += new EventHandler<DeviceMessageEventArgs<SyncMessage>>(handleSyncStarted);
                PresetDataReceived += new EventHandler<DeviceMessageEventArgs<PresetDataMessage>>(handlePresetDataReceived);
                VersionRequestResponseReceived += new EventHandler<DeviceMessageEventArgs<VersionRequestResponseMessage>>(handleVersionRequestResponseReceived);
                _commLayer.Init(0, CommunicationLayer.UsbCommunicationMode.EndpointWriter);
                SerialNumber = _commLayer.SerialNumber;
            }
            else if (pid == 17)
            {
                // For id 17 the device is put in firmware update mode, and only the handshake
                // handler is attached; sync, preset data and version replies are not subscribed.
                _commLayer.Init(0, CommunicationLayer.UsbCommunicationMode.EndpointWriter);
                SerialNumber = _commLayer.SerialNumber;
                OperationalMode = ConnectionState.MustangFamilyFirmwareUpdateMode;
                _logger.Debug("Connected to Mustang Mini Boot");

                HandshakeReceived += new EventHandler<DeviceMessageEventArgs<HandshakeMessage>>(handleHandshakeReceived);
            }
        }

        /// <summary>
        /// Queues three kinds of message in order: a name message that opens the preset at
        /// presetNum in the fixed-effects area, one send per module through SendFxModule, and a
        /// completion message with the same control id after all modules.
        /// </summary>
        public override void SaveFxPresetToAmp(List<FXModule> fxModules, int presetNum, string presetName)
        {
            PresetDataMessage msg = new PresetDataMessage();
            msg.DataType = PresetDataType.Name;
            msg.Name = presetName;
            msg.ID = ControlID.FixedFX;
            msg.Position = (ushort)presetNum;
            msg.IsCurrent = true;
            msg.IsModified = true;
            QueueMessage(msg);
            foreach (FXModule mod in fxModules)
            {
                SendFxModule(mod, msg.ID, (ushort)presetNum, false);
            }
            QueueMessage(new PresetDataCompleteMessage(msg.ID));
        }

        /// <summary>
        /// Both events start with an empty delegate, so SendRestore can raise them without a null
        /// check when nobody has subscribed.
        /// </summary>
        public override event EventHandler<CurrentPresetEventArgs> UpdatePresetItem = delegate { };
        public override event EventHandler<EffectPresetInfoEventArgs> UpdateFXPresetItem = delegate { };

        public override void SendRestore(string rPath)
        {
            // Removes every occurrence of Presets, so a backup folder C:\Backup\Presets becomes
            // C:\Backup\, the root under which FUSE, SystemSettings.fuse and Effects are looked
            // up.
            string preSetsPath = rPath.Replace("Presets", "");

            // Get the list of Amp preset files that are present in the backup's Presets folder
            DirectoryInfo directory = new DirectoryInfo(rPath);
            FileInfo[] fileInfo;
            fileInfo = directory.GetFiles("*.fuse");

            BackupMessage backupMessage;
            //Backup the existing Amp Preset on the Amp
            backupMessage = new BackupMessage();
            backupMessage.Flags = HIDConstants.HID_FLAG_SINGLE_MESSAGE_WITH_ACK;
            backupMessage.PresetNumber = 0;
            backupMessage.Operation = BackupRestoreOperation.Backup;
            backupMessage.IsForAllPresets = true;
            // Opens the sequence with an acknowledged backup request for all presets, and the
            // Restore request at the end of this method closes it.
            QueueMessage(backupMessage, 2000);

            foreach (FileInfo file in fileInfo)
            {
                Preset pdata = new Preset(DeviceCapabilities.PresetCapabilities);
                pdata.LoadAmpFromFile(file.FullName);
                pdata.LoadFxFromFile(file.FullName);
                pdata.LoadFuseFromFile(file.FullName);
                // The expression pedal and USB gain sections are read only when the device
                // capabilities say the model supports them.
                if (DeviceCapabilities.PresetCapabilities.AllowsExpressionPedal)
                {
                    pdata.LoadExpPedalFromFile(file.FullName);
                }
                if (DeviceCapabilities.PresetCapabilities.SupportsUsbGainControl)
                {
                    pdata.LoadUSBGainFromFile(file.FullName);
                }
                try
                {
                    // Remove(0, 3) throws ArgumentOutOfRangeException for names shorter than three
                    // characters, which sends those names to the catch block.
                    var fileName = Path.GetFileNameWithoutExtension(file.FullName).Remove(0, 3);

                    // A two-digit prefix gives the preset number: for 05_Clean, Substring(0, 3) is
                    // 05_, Remove(2, 1) leaves 05, and PresetNumber becomes 5 with PresetFilePath
                    // 05; without a digit prefix PresetNumber keeps the value the Preset was
                    // created with.
                    if (Path.GetFileNameWithoutExtension(file.FullName).Substring(0, 2).All(char.IsDigit))
                    {
                        var presetNum = Path.GetFileNameWithoutExtension(file.FullName).Substring(0, 3);
                        pdata.PresetNumber = Convert.ToByte(presetNum.Remove(2, 1));
                        pdata.PresetFilePath = Path.GetFileNameWithoutExtension(file.FullName).Substring(0, 2);
                    }
                }
                catch (System.ArgumentOutOfRangeException)
                {
                    // file names too short to carry a number prefix are taken as the number itself
                    pdata.PresetFilePath = Path.GetFileNameWithoutExtension(file.FullName);
                    // For example, a file named 7 gives PresetNumber 7 and PresetFilePath 7.
                    pdata.PresetNumber = Convert.ToByte(Path.GetFileNameWithoutExtension(file.FullName));
                }
                
                pdata.StorageLocation = MediaLocation.Amp;
                // Each preset is first sent as the current preset and then saved into its numbered
                // amp slot under its Fuse name. Listeners then get UpdatePresetItem with the
                // loaded preset.
                SendPreset(pdata);
                SavePresetToAmp(pdata, pdata.FuseModule.Name, pdata.PresetNumber);
                UpdatePresetItem(this, new CurrentPresetEventArgs(pdata));
            }

            // Check for Amp settings files and copy(Overwirte it if exist) in the PC
            DirectoryInfo ampdirectory = new DirectoryInfo(Path.Combine(preSetsPath, "FUSE"));
            fileInfo = ampdirectory.GetFiles("*.fuse");

            foreach (FileInfo file in fileInfo)
            {
                // The copy gets an MU_ prefix, so a backup file Amp.fuse lands as MU_Amp.fuse in
                // AmpFuseFilesPath.
                File.Copy(file.FullName, Path.Combine(GlobalStrings.AmpFuseFilesPath, "MU_"+file.Name), true);
            }


            //To get the SystemSetting.
            string systemFileName = Path.Combine(preSetsPath, "SystemSettings.fuse");
            // SystemSettings.fuse must exist under the backup root, and GetSystemSettings packs
            // its values into one System data message.
            QueueMessage(GetSystemSettings(systemFileName));

            //To get the FX Backup
            string fxFilePath = Path.Combine(Path.Combine(preSetsPath, "Effects"), "FX");

            byte fxPresetPosition;
            XDocument fileContents;
            
            DirectoryInfo fxDirectory = new DirectoryInfo(fxFilePath);
            FileInfo[] fxFileInfo = fxDirectory.GetFiles("*.fuse");

            foreach (FileInfo file in fxFileInfo)
            {
                // The position is reset for each file, so a name without a digit prefix goes to
                // position 0 and not to the previous file's position.
                fxPresetPosition=0;
                string fileData = File.ReadAllText(file.FullName);
                fileContents = XDocument.Parse(fileData);
                // The file is parsed as XML whose root carries Modulation, Delay and Reverb
                // elements and a Name attribute; the three modules are saved to the amp in that
                // order.
                FXModule modModule = new FXModule(DeviceCapabilities.PresetCapabilities, fileContents.Root.Element("Modulation"));
                FXModule delayModule = new FXModule(DeviceCapabilities.PresetCapabilities, fileContents.Root.Element("Delay"));
                FXModule reverbModule = new FXModule(DeviceCapabilities.PresetCapabilities, fileContents.Root.Element("Reverb"));
                try
                {
                    var fxfileName = Path.GetFileNameWithoutExtension(file.FullName).Remove(0, 3);
                    // The position is parsed from the prefix the same way as for amp presets, so
                    // 02_Chorus gives 2.
                    if (Path.GetFileNameWithoutExtension(file.FullName).Substring(0, 2).All(char.IsDigit))
                    {
                        var fxPresetPos = Path.GetFileNameWithoutExtension(file.FullName).Substring(0, 3);
                        fxPresetPosition = Convert.ToByte(fxPresetPos.Remove(2, 1));
                    }
                }
                catch (System.ArgumentOutOfRangeException)
                {
                    // file names too short to carry a number prefix are taken as the number itself
                    fxPresetPosition = Convert.ToByte(Path.GetFileNameWithoutExtension(file.FullName));
                }
                    List<FXModule> fxModule = new List<FXModule>(); 
                    fxModule.Add(modModule); fxModule.Add(delayModule); fxModule.Add(reverbModule);
                    SaveFxPresetToAmp(fxModule, fxPresetPosition,Convert.ToString(fileContents.Root.Attribute("Name").Value));
                    var fxModuleData = new EffectPresetInfo();
                    fxModuleData.FxModules = fxModule;
                    fxModuleData.KnobType = KnobPosition.None;
                    // The event reports one above the amp position, so a preset saved to position
                    // 2 is announced with Position 3.
                    fxModuleData.Position = fxPresetPosition + 1;
                    fxModuleData.Name = Convert.ToString(fileContents.Root.Attribute("Name").Value);
                    UpdateFXPresetItem(this, new EffectPresetInfoEventArgs(fxModuleData));
            }

            // Closes the sequence with an acknowledged Restore request for all presets, passing
            // the same 2000 second argument as the opening backup request.
            QueueMessage(new BackupMessage { IsAckRequired = true, IsForAllPresets = true, Operation = BackupRestoreOperation.Restore, PresetNumber = 0 }, 2000);
        }

        /// <summary>
        /// Builds a System data message from the XML. The first NUM_HID_QA_PRESETS QA elements fill
        /// bytes from offset 16 upward, and bytes 32 to 37 take LCD contrast, memory lock, the two
        /// footswitch modes and the expression pedal heel and toe volumes.
        /// </summary>
        private PresetDataMessage GetSystemSettings(string fileName)
        {
                PresetDataMessage msg = new PresetDataMessage();
                msg.DataType = PresetDataType.System;
                msg.ID = ControlID.UnknownID; ;
                msg.Position = 0;
                msg.IsCurrent = true;
                msg.IsModified = true;

                string fileData = File.ReadAllText(fileName);
                XDocument searchArea = XDocument.Parse(fileData);
                List<XElement> QAList = searchArea.Root.Elements("QA").ToList();
                // The file needs at least NUM_HID_QA_PRESETS QA elements; with fewer, the list
                // indexer throws ArgumentOutOfRangeException.
                for (int i = 0; i < HIDConstants.NUM_HID_QA_PRESETS; i++)
                {
                    msg.RawBytes[i + 16] = Convert.ToByte(QAList[i].Value);
                }
                msg.RawBytes[32] = Convert.ToByte(searchArea.Root.Element("LCDContrast").Value);
                msg.RawBytes[33] = Convert.ToByte(searchArea.Root.Element("MemoryLock").Value);
                msg.RawBytes[34] = Convert.ToByte(searchArea.Root.Element("Foot2BtnMode").Value);
                msg.RawBytes[35] = Convert.ToByte(searchArea.Root.Element("ExpPedalVolumeHeel").Value);
                msg.RawBytes[36] = Convert.ToByte(searchArea.Root.Element("ExpPedalVolumeToe").Value);
                // Foot4BtnMode is the one optional setting: when its element is missing, byte 37
                // is 0, while every other element read here must be present.
                msg.RawBytes[37] = searchArea.Root.Element("Foot4BtnMode") == null ? (byte)0 : Convert.ToByte(searchArea.Root.Element("Foot4BtnMode").Value);
                
                return msg;
            }

        public override DeviceCapabilities DeviceCapabilities
        {
            // The capabilities decide which preset sections SendRestore reads and are passed into
            // every Preset and FXModule built here.
            get { return DeviceCapabilities.MustangMiniCapabilities; }
        }

        public override string Name
        {
            get 
            {
                return "Mustang Mini";
            }
        }
    }
}
