/*
 * Represents the Bronco amplifier for product IDs 10 and 11 and adds restoring a backup folder to
 * the amp. PID 10 runs as a normal AudioHID amp with handshake, sync, preset and version handlers;
 * PID 11 is boot mode for firmware updates. SendRestore drives the restore in a fixed order. It
 * queues a reset, sends and saves each amp preset file, copies the FUSE side files and sends the
 * system settings. It then writes each effect preset through SaveFxPresetToAmp and finishes with a
 * restore message. Two lock-free events report each restored amp preset and effect preset to
 * listeners as it is written.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.DevComms.Messages;
using Jalvavik.Fuse.DevComms.CommunicationLayer;
using Jalvavik.Fuse.DevComms.Events;
using Jalvavik.Fuse.SoldaTor;
using Jalvavik.Fuse.PresetLib;
using Jalvavik.Fuse.Messages.EffectsKnobs;
using UsbLibrary;
using NLog;

namespace Jalvavik.Fuse.DevComms
{
	[DevicePid(10)]
	[DevicePid(11)]
	public class BroncoDevice : MustangDevice 
	{
		//The logger for this class. Note that the class name is included with log entries.
		private static Logger _logger = LogManager.GetCurrentClassLogger();
		
		public override String DefaultFirmwarePath
		{
			get { return GlobalStrings.DEFAULT_FIRMWARE_BASE_PATH + @"BroncoLow" + Path.DirectorySeparatorChar + @"Bronco_I.upd"; }
		}
        
		/// <summary>
		/// Both handler fields start as empty delegates so SendRestore can invoke them directly
		/// even when nobody has subscribed.
		/// </summary>
		private EventHandler<CurrentPresetEventArgs> _eventHandlerForPresetUpdate = delegate { };
        private EventHandler<EffectPresetInfoEventArgs> _eventHandlerForEffectPresetUpdate = delegate { };
        
		public override event EventHandler<CurrentPresetEventArgs> UpdatePresetItem
		{
			add
			{
				EventHandler<CurrentPresetEventArgs> currentHandler, tempHandler;
				currentHandler = this._eventHandlerForPresetUpdate;
				
				// Lock-free subscribe: CompareExchange stores the combined delegate only if the
				// field still holds the value that was read; otherwise the newer value is used and
				// the combine is retried.
				do
				{
					tempHandler = currentHandler;
					EventHandler<CurrentPresetEventArgs> newHandler = (EventHandler<CurrentPresetEventArgs>)Delegate.Combine(tempHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange(ref this._eventHandlerForPresetUpdate, newHandler, tempHandler);
				} while (currentHandler != tempHandler);
			}
			remove
			{
				EventHandler<CurrentPresetEventArgs> currentHandler, tempHandler;
				currentHandler = this._eventHandlerForPresetUpdate;
				
				do
				{
					tempHandler = currentHandler;
					EventHandler<CurrentPresetEventArgs> newHandler = (EventHandler<CurrentPresetEventArgs>)Delegate.Remove(tempHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange(ref this._eventHandlerForPresetUpdate, newHandler, tempHandler);
				} while (currentHandler != tempHandler);
			}
		}

        public override event EventHandler<EffectPresetInfoEventArgs> UpdateFXPresetItem
        {
            add
            {
                EventHandler<EffectPresetInfoEventArgs> currentHandler, tempHandler;
                currentHandler = this._eventHandlerForEffectPresetUpdate;

                // Same retry loop as UpdatePresetItem, but on the effect preset handler field.
                do
                {
                    tempHandler = currentHandler;
                    EventHandler<EffectPresetInfoEventArgs> newHandler = (EventHandler<EffectPresetInfoEventArgs>)Delegate.Combine(tempHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref this._eventHandlerForEffectPresetUpdate, newHandler, tempHandler);
                } while (currentHandler != tempHandler);
            }
            remove
            {
                EventHandler<EffectPresetInfoEventArgs> currentHandler, tempHandler;
                currentHandler = this._eventHandlerForEffectPresetUpdate;

                do
                {
                    tempHandler = currentHandler;
                    EventHandler<EffectPresetInfoEventArgs> newHandler = (EventHandler<EffectPresetInfoEventArgs>)Delegate.Remove(tempHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref this._eventHandlerForEffectPresetUpdate, newHandler, tempHandler);
                } while (currentHandler != tempHandler);
            }
        }

		public BroncoDevice(ICommunicationLayer commLayer, short pid) : base(commLayer, pid)
		{
			if (pid == 10)
			{
				OperationalMode = ConnectionState.AudioHID;
				_logger.Debug("Connected to Bronco in AudioHID mode");
				this.HandshakeReceived += handleHandshakeReceived;
				this.SyncStarted += handleSyncStarted;
				this.PresetDataReceived += handlePresetDataReceived;
				this.VersionRequestResponseReceived += handleVersionRequestResponseReceived;
				// The communication layer is initialised before its serial number is read.
				_commLayer.Init(0, UsbCommunicationMode.EndpointWriter);
				SerialNumber = _commLayer.SerialNumber;
			}
			else if (pid == 11)
			{
				_commLayer.Init(0, UsbCommunicationMode.EndpointWriter);
				SerialNumber = _commLayer.SerialNumber;
				OperationalMode = ConnectionState.MustangFamilyFirmwareUpdateMode;
				_logger.Debug("Connected to Bronco Boot");
				this.HandshakeReceived += handleHandshakeReceived;
			}
		}

        /// <summary>
        /// Writes one effect preset as a sequence of messages. A name message for the slot comes
        /// first, then one message per FX module in list order, then a completion message. All of
        /// them use the same control ID so they form one preset write.
        /// </summary>
        public override void SaveFxPresetToAmp(List<FXModule> fxModules, int presetNum, string presetName)
        {
            PresetDataMessage presetMessage = new PresetDataMessage();
            presetMessage.DataType = PresetDataType.Name;
            presetMessage.Name = presetName;
            presetMessage.ID = ControlID.TapTempo;
            presetMessage.Position = (ushort)presetNum;
            presetMessage.IsCurrent = true;
            presetMessage.IsModified = true;

            QueueMessage(presetMessage);

            foreach (var fxModule in fxModules)
            {
                SendFxModule(fxModule, presetMessage.ID, (ushort)presetNum, false);
            }

            // The completion message reuses the name message's ID, which closes the sequence
            // opened above.
            QueueMessage(new PresetDataCompleteMessage(presetMessage.ID));
        }

        //Restore Presets to Amp
        public override void SendRestore(string rPath)
        {
            // Removing every occurrence of "Presets" from rPath gives the backup root, e.g.
            // "Backup\Presets" becomes "Backup\". The FUSE folder, SystemSettings.fuse and
            // Effects\FX are looked up under that root, while the amp preset files are read from
            // rPath itself.
            string path = rPath.Replace("Presets", "");
            DirectoryInfo d = new DirectoryInfo(rPath);
            FileInfo[] Files = d.GetFiles("*.fuse"); //Getting fuse files
            // The reset for all presets is queued first, before any preset data, and requires an
            // acknowledgement; the Restore message at the end closes the operation.
            QueueMessage(new BackupMessage()
            {
                Flags = HIDConstants.HID_FLAG_SINGLE_MESSAGE_WITH_ACK,
                PresetNumber = 0,
                Operation = BackupRestoreOperation.Reset,
                IsForAllPresets = true
            }, 2000);
            foreach (FileInfo file in Files)
            {
                // Each file fills one Preset from its amp, FX and fuse sections. Expression pedal
                // and USB gain data are added only when the capabilities allow them.
                var prs = new Preset(this.DeviceCapabilities.PresetCapabilities);
                prs.LoadAmpFromFile(file.FullName);
                prs.LoadFxFromFile(file.FullName);
                prs.LoadFuseFromFile(file.FullName);
                if (this.DeviceCapabilities.PresetCapabilities.AllowsExpressionPedal == true)
                {
                    prs.LoadExpPedalFromFile(file.FullName);
                }
                if (this.DeviceCapabilities.PresetCapabilities.SupportsUsbGainControl == true)
                {
                    prs.LoadUSBGainFromFile(file.FullName);
                }
                // A name starting with two digits and one separator character sets the preset
                // number. For example, "05_Clean" gives the three characters "05_", and removing
                // the third leaves "05", so PresetNumber is 5 and PresetFilePath is "05". If the
                // first two characters are not both digits, the number stays as loaded from the
                // file.
                try
                {
                    var name_withoutext = Path.GetFileNameWithoutExtension(file.FullName).Remove(0, 3);
                    if (Path.GetFileNameWithoutExtension(file.FullName).Substring(0, 2).All(char.IsDigit))
                    {
                        var presetnumberstr = Path.GetFileNameWithoutExtension(file.FullName).Substring(0, 3);
                        prs.PresetNumber = Convert.ToByte(presetnumberstr.Remove(2, 1));
                        prs.PresetFilePath = Path.GetFileNameWithoutExtension(file.FullName).Substring(0, 2);
                    }
                }
                catch (System.ArgumentOutOfRangeException)
                {
                    // A name shorter than three characters makes Remove(0, 3) throw, so the whole
                    // name is taken as the number, e.g. "7" gives preset 7. A name that is not a
                    // number from 0 to 255 throws from Convert.ToByte and ends the restore.
                    prs.PresetFilePath = Path.GetFileNameWithoutExtension(file.FullName);
                    prs.PresetNumber = Convert.ToByte(Path.GetFileNameWithoutExtension(file.FullName));
                }
                prs.StorageLocation = MediaLocation.Amp;
                // The preset is sent with SendPreset, then saved to its numbered slot under the
                // fuse module's name, and only then reported to UpdatePresetItem listeners.
                SendPreset(prs);
                SavePresetToAmp(prs, prs.FuseModule.Name, prs.PresetNumber);
                _eventHandlerForPresetUpdate(this, new CurrentPresetEventArgs(prs));
            }
            var sub_dir = new DirectoryInfo(Path.Combine(path, "FUSE"));
            foreach (var file in sub_dir.GetFiles("*.fuse"))
            {
                // Each copied FUSE file gets the capabilities' filename prefix and overwrites any
                // file already at the destination.
                File.Copy(file.FullName, System.IO.Path.Combine(GlobalStrings.AmpFuseFilesPath, this.DeviceCapabilities.PresetCapabilities.PresetFilenamePrefix + file.Name), true);
            }
            string systemSettingsPath = Path.Combine(path, "SystemSettings.fuse");
            // The system settings go to the amp as one message built from SystemSettings.fuse in
            // the backup root.
            QueueMessage(GetSystemSettings(systemSettingsPath));

            string FXdir = Path.Combine(Path.Combine(path, "Effects"), "FX");
            DirectoryInfo _dirFX = new DirectoryInfo(FXdir);
            FileInfo[] filesFX = _dirFX.GetFiles("*.fuse"); //Getting fuse files
            foreach (FileInfo file in filesFX)
            {
                Byte EPnumber = 0;
                // Each effect preset file holds Modulation, Delay and Reverb elements and a Name
                // attribute on its root.
                XDocument xDocument = XDocument.Parse(System.IO.File.ReadAllText(file.FullName));

                FXModule fModule = new FXModule(this.DeviceCapabilities.PresetCapabilities, xDocument.Root.Element("Modulation"));
                FXModule dModule = new FXModule(this.DeviceCapabilities.PresetCapabilities, xDocument.Root.Element("Delay"));
                FXModule rModule = new FXModule(this.DeviceCapabilities.PresetCapabilities, xDocument.Root.Element("Reverb"));
                // Uses the same number rule as for amp presets: "03_Chorus" gives effect slot 3, a
                // name under three characters is parsed whole, and a name not starting with two
                // digits keeps slot 0.
                try
                {
                    var name_withoutext = Path.GetFileNameWithoutExtension(file.FullName).Remove(0, 3);
                    if (Path.GetFileNameWithoutExtension(file.FullName).Substring(0, 2).All(char.IsDigit))
                    {
                        var presetnumberstr = Path.GetFileNameWithoutExtension(file.FullName).Substring(0, 3);
                        EPnumber = Convert.ToByte(presetnumberstr.Remove(2, 1));

                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                    EPnumber = Convert.ToByte(Path.GetFileNameWithoutExtension(file.FullName));
                }

                // The modules are sent in the order modulation, delay, reverb.
                List<FXModule> FXModules = new List<FXModule>();
                FXModules.Add(fModule);
                FXModules.Add(dModule);
                FXModules.Add(rModule);
                SaveFxPresetToAmp(FXModules, EPnumber, Convert.ToString(xDocument.Root.Attribute("Name").Value));

                EffectPresetInfo EPinfo = new EffectPresetInfo();
                EPinfo.FxModules = FXModules;
                EPinfo.KnobType = KnobPosition.KNOB_2;
                // The reported position is one more than the slot number, e.g. slot 3 is reported
                // as position 4.
                EPinfo.Position = (byte)(EPnumber + 1);
                EPinfo.Name = Convert.ToString(xDocument.Root.Attribute("Name").Value);
                _eventHandlerForEffectPresetUpdate(this, new EffectPresetInfoEventArgs(EPinfo));
            }
            // Queued after every preset and setting, so the restore message follows all the data
            // sent above.
            QueueMessage(new BackupMessage()
            {
                IsAckRequired = true,
                IsForAllPresets = true,
                Operation = BackupRestoreOperation.Restore,
                PresetNumber = 0
            }, 2000);

        }

        /// <summary>
        /// Builds the system settings message from a settings file. QA values go into RawBytes from
        /// index 16, one per QA preset. Bytes 32 to 37 hold the LCD contrast, the memory lock, the
        /// two footswitch modes and the expression pedal heel and toe volumes. Each value must
        /// parse as a byte from 0 to 255.
        /// </summary>
        private PresetDataMessage GetSystemSettings(String fileName)
        {
            PresetDataMessage message = new PresetDataMessage();
            message.DataType = PresetDataType.System;
            message.ID = ControlID.Gain;
            message.Position = 0;
            message.IsCurrent = true;
            message.IsModified = true;
            
            var restoreSystemSettings = System.IO.File.ReadAllText(fileName);
            XDocument xrestore = XDocument.Parse(restoreSystemSettings);
            List<XElement> xQAList = xrestore.Root.Elements("QA").ToList<XElement>();
            // The file must contain at least NUM_HID_QA_PRESETS QA elements, or indexing xQAList
            // throws.
            for (int j = 0; j < HIDConstants.NUM_HID_QA_PRESETS; j++)
            {
                message.RawBytes[j+16] = Convert.ToByte(xQAList[j].Value);
            }
            
            message.RawBytes[32] = Convert.ToByte(xrestore.Root.Element("LCDContrast").Value);
            message.RawBytes[33] = Convert.ToByte(xrestore.Root.Element("MemoryLock").Value);
            message.RawBytes[34] = Convert.ToByte(xrestore.Root.Element("Foot2BtnMode").Value);
            message.RawBytes[35] = Convert.ToByte(xrestore.Root.Element("ExpPedalVolumeHeel").Value);
            message.RawBytes[36] = Convert.ToByte(xrestore.Root.Element("ExpPedalVolumeToe").Value);
            // Foot4BtnMode is optional; a file without it sends 0 in byte 37.
            message.RawBytes[37] = xrestore.Root.Element("Foot4BtnMode") == null ? Convert.ToByte(0) : Convert.ToByte(xrestore.Root.Element("Foot4BtnMode").Value);
            return message;
        }
        
        /// <summary>
        /// The device capabilities structure for this device type.
        /// There is a single capabilities structure that is shared between
        /// all the Bronco instances, so do NOT modify this property.
        /// </summary>
        public override DeviceCapabilities DeviceCapabilities
        {
            get
            {
                return DeviceCapabilities.BroncoCapabilities;
            }
        }
        /// <summary>
        /// The friendly name of the device
        /// </summary>
        public override string Name
        {
            get
            {
                return "Bronco";
            }
        }
	}
}
