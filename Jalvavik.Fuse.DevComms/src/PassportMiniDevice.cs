/*
 * Represents a device that reports under two product IDs and restores a folder-based backup to it.
 * The constructor picks the operating mode from the ID, attaches event handlers and initializes
 * the communication layer before reading its serial number. SendRestore queues messages in a fixed
 * sequence: a clear, then each preset file, then the system settings, then each effects preset,
 * then a final restore message. In between, it copies the backup's FUSE files into the
 * application's amp folder. The two events it raises start with an empty delegate, so raising them
 * with no subscribers is harmless.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using Jalvavik.Fuse;
using Jalvavik.Fuse.DevComms.CommunicationLayer;
using Jalvavik.Fuse.DevComms.Events;
using Jalvavik.Fuse.DevComms.Messages;
using Jalvavik.Fuse.SoldaTor;
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.Messages.EffectsKnobs;
using Jalvavik.Fuse.PresetLib;
using NLog;

namespace Jalvavik.Fuse.DevComms
{
    [DevicePid(39)]
    [DevicePid(38)]
    public class PassportMiniDevice : MustangDevice
    {
        static private Logger _logger = LogManager.GetCurrentClassLogger();
        #region Constructor
        /// <summary>
        /// Any ID other than 38 or 39 gets only the base constructor's setup: no mode, handlers,
        /// Init call or serial number here.
        /// </summary>
        public PassportMiniDevice(ICommunicationLayer commLayer, Int16 pid) : base(commLayer, pid)
        {
            // ID 38 subscribes four handlers, while ID 39, the firmware-update mode, subscribes
            // only the handshake handler. In that mode no sync, preset or version responses are
            // handled here.
            if (pid == 38)
            {
                OperationalMode = ConnectionState.AudioHID;

                _logger.Debug(@"Connected to Passport Mini in AudioHID mode");

                HandshakeReceived += new EventHandler<Jalvavik.Fuse.DevComms.Events.DeviceMessageEventArgs<HandshakeMessage>>(handleHandshakeReceived);
                SyncStarted += new EventHandler<DeviceMessageEventArgs<SyncMessage>>(handleSyncStarted);
                PresetDataReceived += new EventHandler<DeviceMessageEventArgs<PresetDataMessage>>(handlePresetDataReceived);
                VersionRequestResponseReceived += new EventHandler<DeviceMessageEventArgs<VersionRequestResponseMessage>>(handleVersionRequestResponseReceived);

                _commLayer.Init(0, UsbCommunicationMode.EndpointWriter);

                // The serial number is read only after Init has run on the communication layer.
                this.SerialNumber = _commLayer.SerialNumber;
            }
            else if (pid == 39)
            {
                _commLayer.Init(0, UsbCommunicationMode.EndpointWriter);

                this.SerialNumber = _commLayer.SerialNumber;

                OperationalMode = ConnectionState.MustangFamilyFirmwareUpdateMode;
                _logger.Debug(@"Connected to Passport Mini Boot");

                HandshakeReceived += new EventHandler<Jalvavik.Fuse.DevComms.Events.DeviceMessageEventArgs<HandshakeMessage>>(handleHandshakeReceived);
            }
        }
        #endregion

        #region MustangDevice Poly
        /// <summary>
        /// Queues the named preset header first, then one message set per module, then a completion
        /// message that carries the same PresetKnob2 ID. The amp receives them in this order.
        /// presetNum is cast to UInt16 without a range check.
        /// </summary>
        public override void SaveFxPresetToAmp(List<FXModule> fxModules, int presetNum, string presetName)
        {
            PresetDataMessage dataMessage = new PresetDataMessage();
            dataMessage.DataType = PresetDataType.Name;
            dataMessage.Name = presetName;
            dataMessage.ID = ControlID.PresetKnob2;
            dataMessage.Position = (UInt16)presetNum;
            dataMessage.IsCurrent = true;
            dataMessage.IsModified = true;

            QueueMessage(dataMessage);
            
            foreach (FXModule module in fxModules)
            {
                SendFxModule(module, dataMessage.ID, (UInt16)presetNum, false);
            }

            // Send a preset data complete message
            QueueMessage(new PresetDataCompleteMessage(dataMessage.ID));
        }

        /// <summary>
        /// rPath is the backup's Presets folder; removing "Presets" gives the backup root. For
        /// example, "Backup\Presets" becomes "Backup\", and FUSE, SystemSettings.fuse and Effects
        /// are then looked up under that root.
        /// </summary>
        public override void SendRestore(string rPath)
        {
            string amppath = rPath.Replace("Presets", "");
          
            DirectoryInfo dirInfo = new DirectoryInfo(rPath);
            FileInfo[] files = dirInfo.GetFiles(@"*.fuse");

            // send clear backup message
            QueueMessage(new BackupMessage() { Flags = HIDConstants.HID_FLAG_SINGLE_MESSAGE_WITH_ACK, PresetNumber = 0, Operation = BackupRestoreOperation.Clear, IsForAllPresets = true }, 2000);

           
            
            foreach (FileInfo file in files)
            {

                // Each file is loaded into a fresh Preset, and pedal and USB-gain data are read
                // only if the device's capabilities allow them.
                Preset preset = new Preset(this.DeviceCapabilities.PresetCapabilities);

                // read the amp, fx, fuse settings from the file.
                preset.LoadAmpFromFile(file.FullName);
                preset.LoadFxFromFile(file.FullName);
                preset.LoadFuseFromFile(file.FullName);

                if (this.DeviceCapabilities.PresetCapabilities.AllowsExpressionPedal)
                {
                    preset.LoadExpPedalFromFile(file.FullName);
                }

                if (this.DeviceCapabilities.PresetCapabilities.SupportsUsbGainControl)
                {
                    preset.LoadUSBGainFromFile(file.FullName);
                }

                // Get the preset number and filepath


                try
                {
                    // Truncate the filename
                    string filename = Path.GetFileNameWithoutExtension(file.FullName).Remove(0, 3);
                                       

                    // Take the number from a numbered file name
                    if (Path.GetFileNameWithoutExtension(file.FullName).Substring(0, 2).All(char.IsDigit))
                    {
                        // A name such as "05_Clean" has two leading digits, so "05_" loses its
                        // third character and converts to preset number 5, with "05" as the file
                        // path. A name of three or more characters without two leading digits
                        // leaves PresetNumber and PresetFilePath as the new Preset set them.
                        string filenamePreNumberForNonUsb = Path.GetFileNameWithoutExtension(file.FullName).Substring(0, 3);

                        
                            preset.PresetNumber = Convert.ToByte((filenamePreNumberForNonUsb.Remove(2, 1)));

                        preset.PresetFilePath = Path.GetFileNameWithoutExtension(file.FullName).Substring(0, 2);
                    }

                }
                catch (ArgumentOutOfRangeException)
                {
                    // This is reached when the name has fewer than three characters, because
                    // Remove(0, 3) throws first. The whole name is then the number, so "7" becomes
                    // preset 7. A non-numeric short name throws from Convert.ToByte, and that
                    // exception is not caught here.
                    preset.PresetFilePath = Path.GetFileNameWithoutExtension(file.FullName);
                    preset.PresetNumber = Convert.ToByte(Path.GetFileNameWithoutExtension(file.FullName));
                }

                // The preset is marked as stored on the amp before it is sent, saved and reported
                // to subscribers of UpdatePresetItem.
                preset.StorageLocation = MediaLocation.Amp;

                // Send the presets to the amp
                SendPreset(preset);

                // Save the preset to the amp
                SavePresetToAmp(preset, preset.FuseModule.Name, preset.PresetNumber);

                UpdatePresetItem(this, new CurrentPresetEventArgs(preset));
            }

            DirectoryInfo dInfo = new DirectoryInfo(Path.Combine(amppath, "FUSE"));
            FileInfo[] amppresets = dInfo.GetFiles(@"*.fuse");
            
            foreach (FileInfo file in amppresets)
            {
                // Each copy gets an "MU_" prefix and overwrites any existing file of the same name
                // in the amp files folder.
                File.Copy(file.FullName, Path.Combine(GlobalStrings.AmpFuseFilesPath, @"MU_" + file.Name), true);

            }


            string sysPrsetFile = Path.Combine(amppath,@"SystemSettings.fuse");
            // The system settings go out after all amp presets and before any effects preset.
            QueueMessage(GetSystemSettings(sysPrsetFile));
           
            // read the xml 

            string fxPresetFilePath = Path.Combine(Path.Combine(amppath, @"Effects"), this.DeviceCapabilities.PresetKnob2);
            DirectoryInfo fxdirInfo = new DirectoryInfo(fxPresetFilePath);
            FileInfo[] fxfiles = fxdirInfo.GetFiles(@"*.fuse");

            foreach (FileInfo file in fxfiles)
            {
                // number stays 0 when a name of three or more characters lacks two leading digits.
                byte number = 0x00;
                XDocument xmlFile = XDocument.Parse(File.ReadAllText(file.FullName));
                // Each effects file must have a root Name attribute and Modulation, Delay and
                // Reverb elements. The three modules are passed in that order.
                FXModule modulation = new FXModule( this.DeviceCapabilities.PresetCapabilities, xmlFile.Root.Element("Modulation"));
                FXModule delay = new FXModule(this.DeviceCapabilities.PresetCapabilities, xmlFile.Root.Element("Delay"));
                FXModule reverb = new FXModule(this.DeviceCapabilities.PresetCapabilities, xmlFile.Root.Element("Reverb"));

                try
                {
                    // Truncate the file name

                    string filename = Path.GetFileNameWithoutExtension(file.FullName).Remove(0, 3);

                    // Take the number from a numbered file name
                    if (Path.GetFileNameWithoutExtension(file.FullName).Substring(0, 2).All(char.IsDigit))
                    {
                        string filenamePreNumberForNonUsb = Path.GetFileNameWithoutExtension(file.FullName).Substring(0, 3);
                      
                            number = Convert.ToByte((filenamePreNumberForNonUsb.Remove(2, 1)));
                       
                       
                    }


                }
                catch(ArgumentOutOfRangeException)
                {
                    // As with amp presets, a name shorter than three characters is parsed whole,
                    // so "3" gives number 3.
                    number = Convert.ToByte(Path.GetFileNameWithoutExtension(file.FullName));
                   
                }

                List<FXModule> modules = new List<FXModule>();
                modules.Add(modulation);
                modules.Add(delay);
                modules.Add(reverb);

                SaveFxPresetToAmp(modules, number, Convert.ToString(xmlFile.Root.Attribute("Name").Value));
                EffectPresetInfo presetInfo = new Jalvavik.Fuse.Messages.EffectsKnobs.EffectPresetInfo();
                presetInfo.FxModules = modules;
                presetInfo.KnobType = KnobPosition.Volume;
                // The reported Position is one more than the slot sent to the amp: a file named
                // "00_x" saves to slot 0 and is reported as position 1.
                presetInfo.Position = number + 1;
                presetInfo.Name = Convert.ToString(xmlFile.Root.Attribute("Name").Value);
                UpdateFXPresetItem(this, new Jalvavik.Fuse.DevComms.EffectPresetInfoEventArgs(presetInfo));
            }
           
            // send restore done
            QueueMessage(new BackupMessage() { IsAckRequired = true, IsForAllPresets = true, Operation = BackupRestoreOperation.Restore, PresetNumber =0 }, 2000);
       
        }

        /// <summary>
        /// Builds a System-type message for PresetKnob1 at position 0 from a settings XML file. The
        /// first NUM_HID_QA_PRESETS "QA" elements fill RawBytes from index 16, so the file needs at
        /// least that many of them. Bytes 32 to 37 come from the named elements.
        /// </summary>
        private PresetDataMessage GetSystemSettings(string fileName)
        {
            PresetDataMessage sysPresetMessage = new PresetDataMessage();

            sysPresetMessage.DataType = PresetDataType.System;
            sysPresetMessage.ID = ControlID.PresetKnob1;
            sysPresetMessage.Position = 0;
            sysPresetMessage.IsCurrent = true;
            sysPresetMessage.IsModified = true;

            // parse the xml
            string readText = File.ReadAllText(fileName);
            XDocument file = XDocument.Parse(readText);
            List<XElement> xd = file.Root.Elements("QA").ToList();
            for (int i = 0; i < HIDConstants.NUM_HID_QA_PRESETS; i++)
            {
                sysPresetMessage.RawBytes[16 + i] = Convert.ToByte(xd[i].Value);
            }

            sysPresetMessage.RawBytes[32] = Convert.ToByte(file.Root.Element("LCDContrast").Value);
            sysPresetMessage.RawBytes[33] = Convert.ToByte(file.Root.Element("MemoryLock").Value);
            sysPresetMessage.RawBytes[34] = Convert.ToByte(file.Root.Element("Foot2BtnMode").Value);
            sysPresetMessage.RawBytes[35] = Convert.ToByte(file.Root.Element("ExpPedalVolumeHeel").Value);
            sysPresetMessage.RawBytes[36] = Convert.ToByte(file.Root.Element("ExpPedalVolumeToe").Value);
            // Foot4BtnMode is the only optional setting and defaults to 0 when absent. Any other
            // missing element makes .Value throw.
            sysPresetMessage.RawBytes[37] = (file.Root.Element("Foot4BtnMode") == null ? (byte)0x00 : Convert.ToByte(file.Root.Element("Foot4BtnMode").Value));

            return sysPresetMessage;

        }

        #endregion

        #region public propeties

        /// <summary>
        /// Returns a shared capabilities object, and SendRestore relies on it for preset
        /// construction, the PresetKnob2 folder name and the pedal and USB-gain checks.
        /// </summary>
        public override DeviceCapabilities DeviceCapabilities { get { return DeviceCapabilities.PassportMiniCapabilities; } }
        public override string Name
        {
            get { return "Passport Mini"; }
        }

        /// <summary>
        /// Starting with an empty delegate means UpdatePresetItem(this, ...) in SendRestore never
        /// hits a null event.
        /// </summary>
        public override event EventHandler<CurrentPresetEventArgs> UpdatePresetItem = delegate { };

        public override event EventHandler<EffectPresetInfoEventArgs> UpdateFXPresetItem = delegate { };

        /// <summary>
        /// Builds the firmware path from the base path plus a PassportMini subfolder, using the
        /// platform's directory separator.
        /// </summary>
        public override string DefaultFirmwarePath { get { return GlobalStrings.DEFAULT_FIRMWARE_BASE_PATH + "PassportMini" + Path.DirectorySeparatorChar + "PassportMini.upd"; } }
        #endregion
       
       
    }
}
