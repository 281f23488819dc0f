/*
 * Drives the Mustang Floor over HID. The constructor chooses normal or firmware-update operation
 * from the PID, and SendRestore replays a backup folder onto the amp. A restore sits between a
 * start and an end backup message. Between them it sends and saves each preset file, raises
 * UpdatePresetItem once per preset, copies FUSE files into the local amp folder and queues one
 * system-settings message that GetSystemSettings builds from XML. Three small EventArgs types
 * carry a preset, an effect preset or a counter to event handlers.
 */
using System;
using System.Collections.Generic;
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.SoldaTor;
using Jalvavik.Fuse.PresetLib;
using Jalvavik.Fuse.Messages.EffectsKnobs;
using Jalvavik.Fuse.DevComms.Messages;
using Jalvavik.Fuse.DevComms.Events;
using NLog;
using System.IO;
using System.Xml.Linq;
using System.Linq;
using System.Linq.Expressions;



namespace Jalvavik.Fuse.DevComms
{
    /// <summary>
    /// Passed to UpdatePresetItem handlers once for each preset that SendRestore has sent and
    /// saved.
    /// </summary>
    public class CurrentPresetEventArgs : EventArgs
    {
        public Preset CurrentPreset { get; private set; }

        public CurrentPresetEventArgs(Preset item)
        {
            this.CurrentPreset = item;
        }
    }

    public class EffectPresetInfoEventArgs : EventArgs
    {
        public EffectPresetInfo FXPreset { get; private set; }

        public EffectPresetInfoEventArgs(EffectPresetInfo item)
        {
            this.FXPreset = item;
        }
    }

    /// <summary>
    /// Carries a 16-bit counter value to handlers; it is set only through the constructor.
    /// </summary>
    public class RestoreEventArgs : EventArgs
    {
        public UInt16 counter { get; private set; }

        public RestoreEventArgs(UInt16 cnt)
        {
            counter = cnt;
        }
    }

    [DevicePid(0x0012)]
    [DevicePid(0x0013)]
    public class MustangFloorDevice : MustangDevice
    {
        private static Logger _logger = LogManager.GetCurrentClassLogger();

        public override String DefaultFirmwarePath
        {
            get
            {
                return GlobalStrings.DEFAULT_FIRMWARE_BASE_PATH + "MustangFloor" + System.IO.Path.DirectorySeparatorChar + "MustangFloor.upd";
            }
        }
       
        /// <summary>
        /// Starts as an empty delegate, so it is never null and SendRestore can invoke it without a
        /// check, even when no handler is attached.
        /// </summary>
        private EventHandler<CurrentPresetEventArgs> _gotPresetData = delegate { };       

        /// <summary>
        /// Default constructor
        /// </summary>
        public MustangFloorDevice(ICommunicationLayer commLayer, Int16 pid)
            : base(commLayer, pid)
        {
            // Any PID other than 0x0012 or 0x0013 skips both branches, so only the MustangDevice
            // setup runs.
            if (pid == 0x0012)
            {
                OperationalMode = ConnectionState.AudioHID;
                _logger.Debug("Connected to Mustang Floor in AudioHID mode");
                HandshakeReceived += new EventHandler<DeviceMessageEventArgs<HandshakeMessage>>(handleHandshakeReceived);
                SyncStarted += new EventHandler<DeviceMessageEventArgs<SyncMessage>>(handleSyncStarted);
                PresetDataReceived += new EventHandler<DeviceMessageEventArgs<PresetDataMessage>>(handlePresetDataReceived);
                VersionRequestResponseReceived += new EventHandler<DeviceMessageEventArgs<VersionRequestResponseMessage>>(handleVersionRequestResponseReceived);
                // Both branches call Init before reading SerialNumber from the communication
                // layer.
                _commLayer.Init((int)CommunicationLayer.UsbFirmwareMode.AudioHid, CommunicationLayer.UsbCommunicationMode.EndpointWriter);
                SerialNumber = _commLayer.SerialNumber;
            }
            else if (pid == 0x0013)
            {
                // In the 0x0013 branch only the handshake handler is attached; sync, preset data
                // and version responses are not wired up.
                _commLayer.Init((int)CommunicationLayer.UsbFirmwareMode.AudioHid, CommunicationLayer.UsbCommunicationMode.EndpointWriter);
                SerialNumber = _commLayer.SerialNumber;
                OperationalMode = ConnectionState.MustangFamilyFirmwareUpdateMode;
                _logger.Debug("Connected to Mustang Floor Boot");
                HandshakeReceived += new EventHandler<DeviceMessageEventArgs<HandshakeMessage>>(handleHandshakeReceived);
            }           
        }

        /// <summary>
        /// Expects rPath to be a folder of preset .fuse files. Its sibling FUSE folder and
        /// SystemSettings.fuse are found through srcPath.
        /// </summary>
        public override void SendRestore(String rPath)
        {
            // Removes every occurrence of "Presets" from the path, for example
            // ".../Backup/Presets" becomes ".../Backup/", which is the base for the FUSE folder
            // and the settings file.
            String srcPath = rPath.Replace("Presets", "");
            DirectoryInfo di = new DirectoryInfo(rPath);
            FileInfo[] filez = di.GetFiles("*.fuse");

            //put us in trigger restore mode
            BackupMessage bm = new BackupMessage();
            bm.Flags = HIDConstants.HID_FLAG_SINGLE_MESSAGE_WITH_ACK;
            bm.PresetNumber = 0;
            bm.Operation = BackupRestoreOperation.Start;
            bm.IsForAllPresets = true;
            // The start message has to be queued before any preset is sent, so the amp takes the
            // following presets as part of one restore.
            QueueMessage(bm, 2000);

            //now send each preset

            foreach (FileInfo fi in filez)
            {
                // Each preset section is read from the same file. Optional sections load only when
                // the capability set allows them, and because DeviceCapabilities is virtual, a
                // subclass changes which sections load.
                Preset p = new Preset(DeviceCapabilities.PresetCapabilities);
                p.LoadAmpFromFile(fi.FullName);
                p.LoadFxFromFile(fi.FullName);
                p.LoadFuseFromFile(fi.FullName);

                if (DeviceCapabilities.PresetCapabilities.AllowsExpressionPedal)
                {
                    p.LoadExpPedalFromFile(fi.FullName);
                }
                if (DeviceCapabilities.PresetCapabilities.SupportsUsbGainControl)
                {
                    p.LoadUSBGainFromFile(fi.FullName);
                }
                if (DeviceCapabilities.PresetCapabilities.SupportsFxBypassLoop)
                {
                    p.LoadFxLoopBypassFromFile(fi.FullName);
                }

                try
                {
                    // On a name shorter than 3 characters, Remove throws
                    // ArgumentOutOfRangeException, which sends control to the old-style branch
                    // below.
                    string fileName = System.IO.Path.GetFileNameWithoutExtension(fi.FullName).Remove(0, 3);

                    if (System.IO.Path.GetFileNameWithoutExtension(fi.FullName).Substring(0, 2).All(char.IsDigit))
                    {
                        string thisnum = System.IO.Path.GetFileNameWithoutExtension(fi.FullName).Substring(0, 3);
                        // For "05_Clean", thisnum is "05_" and dropping index 2 leaves "05", so
                        // PresetNumber becomes 5 and PresetFilePath "05". If the first two
                        // characters are not both digits, neither value is set here.
                        p.PresetNumber = Convert.ToByte(thisnum.Remove(2, 1));
                        p.PresetFilePath = System.IO.Path.GetFileNameWithoutExtension(fi.FullName).Substring(0, 2);
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                    //this is the old style filename using the index to number the files, keeping for backwards compatibility
                    p.PresetFilePath = System.IO.Path.GetFileNameWithoutExtension(fi.FullName);
                    // For a file named "7" the preset number is 7. A non-numeric name, or a number
                    // above 255, makes Convert.ToByte throw, and that exception is not caught
                    // here.
                    p.PresetNumber = Convert.ToByte(System.IO.Path.GetFileNameWithoutExtension(fi.FullName));
                }

                p.StorageLocation = MediaLocation.Amp;

                // Sends the preset and then stores it in its numbered slot, using the name of the
                // preset's FUSE module.
                SendPreset(p);

                SavePresetToAmp(p, p.FuseModule.Name, p.PresetNumber);

                // UpdatePresetItem handlers run synchronously here, once per preset, before the
                // next file is read.
                _gotPresetData(this, new CurrentPresetEventArgs(p));

            }

            //restore FUSE's...
            DirectoryInfo fdi = new DirectoryInfo(System.IO.Path.Combine(srcPath, "FUSE"));
            // Files in the FUSE folder are copied with the capability set's filename prefix added,
            // and existing files of the same name are overwritten.
            FileInfo[] fuseFilez = fdi.GetFiles("*.fuse");

            foreach (FileInfo fi in fuseFilez)
            {
                System.IO.File.Copy(fi.FullName, System.IO.Path.Combine(GlobalStrings.AmpFuseFilesPath, DeviceCapabilities.PresetCapabilities.PresetFilenamePrefix+fi.Name), true);
            }

            //restore all settings..
            string settingsPath = System.IO.Path.Combine(srcPath, "SystemSettings.fuse");
            PresetDataMessage m = GetSystemSettings(settingsPath);
            // Unlike the two backup messages, the settings message is queued without the 2000
            // argument.
            QueueMessage(m);

            //trigger restore complete...
            BackupMessage bm1 = new BackupMessage();
            // The end message asks for an acknowledgement through IsAckRequired, whereas the start
            // message set Flags directly.
            bm1.IsAckRequired = true;
            bm1.IsForAllPresets = true;
            bm1.Operation = BackupRestoreOperation.End;
            bm1.PresetNumber = 0;
            QueueMessage(bm1, 2000);
        }

        /// <summary>
        /// Builds one system PresetDataMessage from the XML settings file and fills fixed byte
        /// positions in RawBytes. Any missing required element makes the read fail with an
        /// exception.
        /// </summary>
        private PresetDataMessage GetSystemSettings(String fileName)
        {
            PresetDataMessage pdm = new PresetDataMessage();
            pdm.DataType = PresetDataType.System;
            pdm.ID = ControlID.PedalAssignments;
            pdm.Position = 0;
            pdm.IsCurrent=true;
            pdm.IsModified=true;


            string xmltext = System.IO.File.ReadAllText(fileName);
            XDocument z = XDocument.Parse(xmltext);

            // QA elements are taken in document order. The first NUM_HID_QA_PRESETS of them go to
            // RawBytes starting at index 16, and too few elements make ElementAt throw.
            List<XElement> lstAssignments = (z.Root.Elements("QA")).ToList();

            for (int i = 0; i < HIDConstants.NUM_HID_QA_PRESETS; i++)
            {
                pdm.RawBytes[i+16] = Convert.ToByte(lstAssignments.ElementAt(i).Value);
            }
            // LCDContrast, MemoryLock, Foot2BtnMode and both pedal volume values are required, so
            // a missing element throws on .Value.
            pdm.RawBytes[32] = Convert.ToByte(z.Root.Element("LCDContrast").Value);
            pdm.RawBytes[33] = Convert.ToByte(z.Root.Element("MemoryLock").Value);
            pdm.RawBytes[34] = Convert.ToByte(z.Root.Element("Foot2BtnMode").Value);
            pdm.RawBytes[35] = Convert.ToByte(z.Root.Element("ExpPedalVolumeHeel").Value);
            pdm.RawBytes[36] = Convert.ToByte(z.Root.Element("ExpPedalVolumeToe").Value); 
            // Foot4BtnMode is optional: when the element is absent, byte 37 becomes 0 instead of
            // throwing.
            pdm.RawBytes[37] = (z.Root.Element("Foot4BtnMode")==null) ? (byte)0: Convert.ToByte(z.Root.Element("Foot4BtnMode").Value);



            return pdm;
           
        }


        public override DeviceCapabilities DeviceCapabilities
        {
            get 
            {
                return DeviceCapabilities.MustangFloorCapabilities;
            }
        }

        public override String Name
        {
            get
            {
                return "Mustang Floor";
            }
        }
        
        /// <summary>
        /// Handlers added here go into _gotPresetData, which SendRestore invokes after each
        /// restored preset.
        /// </summary>
        public override event EventHandler<CurrentPresetEventArgs> UpdatePresetItem
        {
            add { _gotPresetData += value; }
            remove { _gotPresetData -= value; }
        }
    }
}
