/*
 * Drives one amp model over a communication layer. The constructor uses the USB product id to
 * choose normal audio mode or firmware-update mode, and it attaches the base class's handshake and
 * preset handlers. A preset save becomes an ordered queue of messages: a name header, one message
 * per module, optional expression-pedal and USB-gain messages, then a completion message for the
 * same knob. SendRestore reads .fuse XML files from two knob folders and replays each one through
 * SaveFxPresetToAmp, between an opening Restore and a closing RestoreComplete backup message. It
 * raises UpdateFXPresetItem for the restored presets, and both events use lock-free
 * compare-exchange add and remove.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Jalvavik.Fuse.DevComms.Messages;
using Jalvavik.Fuse.PresetLib;
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.Messages.EffectsKnobs;
using NLog;
using System.Diagnostics;
using Jalvavik.Fuse.DevComms.Events;
using Jalvavik.Fuse.SoldaTor;

namespace Jalvavik.Fuse.DevComms
{
    /// <summary>
    /// The constructor handles only product ids 14 and 15; any other id leaves the layer
    /// uninitialised and no handlers attached.
    /// </summary>
    [DevicePid(14)]
    [DevicePid(15)]
    public class SuperchampDevice : MustangDevice
    {
        /// <summary>
        /// Built from the shared firmware base path plus a model folder and file name, joined with
        /// the platform's directory separator.
        /// </summary>
        public override String DefaultFirmwarePath
        {
            get
            {
                return GlobalStrings.DEFAULT_FIRMWARE_BASE_PATH + "SuperChampX2" + Path.DirectorySeparatorChar + "Superchamp.upd";
            }
        }

        private static Logger _logger = LogManager.GetCurrentClassLogger();
        
        public SuperchampDevice(ICommunicationLayer commLayer, short pid)
            : base(commLayer, pid)
        {
            // Id 14 is normal operation: the preset, sync and version handlers are attached,
            // interface 0 is opened in endpoint-writer mode, and only then is the serial number
            // copied from the layer.
            if (pid == 14)
            {
                OperationalMode = ConnectionState.AudioHID;
                _logger.Debug(@"Connected to SuperChampX2 in AudioHID mode");
                this.HandshakeReceived += handleHandshakeReceived;
                this.SyncStarted += handleSyncStarted;
                this.PresetDataReceived += handlePresetDataReceived;
                this.VersionRequestResponseReceived += handleVersionRequestResponseReceived; 
                _commLayer.Init(0, Jalvavik.Fuse.DevComms.CommunicationLayer.UsbCommunicationMode.EndpointWriter);
                this.SerialNumber = _commLayer.SerialNumber;
            }
            else if (pid == 15)
            {
                // Id 15 is the boot-loader mode: the layer is opened the same way, but only the
                // handshake handler is attached and no preset, sync or version handlers are
                // subscribed.
                _commLayer.Init(0, Jalvavik.Fuse.DevComms.CommunicationLayer.UsbCommunicationMode.EndpointWriter);
                this.SerialNumber = _commLayer.SerialNumber;
                OperationalMode = ConnectionState.MustangFamilyFirmwareUpdateMode;
                _logger.Debug(@"Connected to SuperChampX2 Boot");

                this.HandshakeReceived += handleHandshakeReceived;
            }
            
        }

        /// <summary>
        /// Queues a preset save with no expression pedal or USB gain. The header goes first, then
        /// each module in list order, then one completion message. The knob id comes from the last
        /// module whose type maps to a knob: amp or stomp types give EffectsKnob1, and reverb,
        /// delay or modulation give EffectsKnob2. With no such module, the id keeps
        /// PresetDataMessage's default.
        /// </summary>
        public override void SaveFxPresetToAmp(List<FXModule> fxModules, int presetNum, string presetName)
        {
            PresetDataMessage header_msg = new PresetDataMessage();
            header_msg.DataType = PresetDataType.Name;
            header_msg.Name = presetName;
            foreach (FXModule module in fxModules)
            {
                if (module.FxType == ModuleDbType.eHidAmpType || module.FxType == ModuleDbType.eHidStompType)
                {
                    header_msg.ID = ControlID.EffectsKnob1;
                }
                else if (module.FxType == ModuleDbType.eHidRvbType || module.FxType == ModuleDbType.eHidDlyType || module.FxType == ModuleDbType.eHidModType)
                {
                    header_msg.ID = ControlID.EffectsKnob2;
                }
            }
            // presetNum is the zero-based slot on the device; SendRestore passes the raw slot here
            // and adds one only for the event it raises.
            header_msg.Position = (ushort)presetNum;
            header_msg.IsCurrent = true;
            header_msg.IsModified = true;
            QueueMessage(header_msg);
            foreach (FXModule module in fxModules)
            {
                // Amp modules go through SendAmpModule and every other type through the base
                // SendFxModule; passing false suppresses the per-module completion, so only the
                // final one is sent.
                if (module.FxType == ModuleDbType.eHidAmpType)
                {
                    SendAmpModule(module, header_msg.ID, (ushort)presetNum, false);
                }
                else
                {
                    SendFxModule(module, header_msg.ID, (ushort)presetNum, false);
                }
            }
            QueueMessage(new PresetDataCompleteMessage(header_msg.ID));
        }

        /// <summary>
        /// Extended save used by restore. It uses the same header and knob selection as the short
        /// overload, adds a knob-2 expression pedal message and, when supported, a knob-1 USB gain
        /// message, and sends all of these before the single completion message.
        /// </summary>
        public override void SaveFxPresetToAmp(List<FXModule> fxModules, int presetNum, string presetName, ExpressionPedalModule exModule, byte UsbGain)
        {
            bool AmpPresent = false;
            bool ExPresent = false;

            PresetDataMessage header_msg = new PresetDataMessage();
            header_msg.DataType = PresetDataType.Name;
            header_msg.Name = presetName;
            foreach (FXModule module in fxModules)
            {
                if (module.FxType == ModuleDbType.eHidAmpType || module.FxType == ModuleDbType.eHidStompType)
                {
                    header_msg.ID = ControlID.EffectsKnob1;
                }
                else if (module.FxType == ModuleDbType.eHidRvbType || module.FxType == ModuleDbType.eHidDlyType || module.FxType == ModuleDbType.eHidModType)
                {
                    header_msg.ID = ControlID.EffectsKnob2;
                }
            }
            header_msg.Position = (ushort)presetNum;
            header_msg.IsCurrent = true;
            header_msg.IsModified = true;
            QueueMessage(header_msg);

            // A knob-2 preset with no pedal gets a default one (volume mode, expression off, heel
            // 0, toe 65535), so the pedal branch below never sees a null module.
            if ((exModule == null)&&(header_msg.ID == ControlID.EffectsKnob2))
            {
                exModule = new ExpressionPedalModule
                {
                    VolumeModeBehavior = ExpressionPedalVolumeModeBehavior.Volume,
                    ExpressionModeBehavior = ExpressionPedalExpressionModeBehavior.Off,
                    HeelSetting = 0,
                    ToeSetting = 65535,
                    PedalMode = ExpressionPedalMode.Volume,
                    BypassEffectWhenVolumeMode = false,
                };
            }

            foreach (FXModule module in fxModules)
            {
                if (module.FxType == ModuleDbType.eHidAmpType)
                {
                    SendAmpModule(module, header_msg.ID, (ushort)presetNum, false);
                    AmpPresent = true;
                    // An amp entry with FxId 0 forces UsbGain to 0 before it is queued further
                    // down.
                    if (module.FxId == 0)
                    {
                        UsbGain = 0;
                    }
                }
                else
                {
                    SendFxModule(module, header_msg.ID, (ushort)presetNum, false);
                    // The pedal counts as present only when an effect with FxId not 0 has the
                    // module type named by the pedal's AssociatedFxModuleType.
                    if ((module.FxId != 0)&&(exModule!=null))
                    {
                        if (module.FxDbType == exModule.AssociatedFxModuleType)
                        {
                            ExPresent = true;
                        }
                    }
                }
            }

            // Heel and toe are passed as 0 and 65535, the full ushort range, in every branch; a
            // pedal message is queued only when a linked effect was found or the header is on knob
            // 2.
            if (ExPresent)
            {
                SendExpressionPedal(exModule, 0, 65535, ControlID.EffectsKnob2, (ushort)presetNum, false);
            }
            else if (header_msg.ID == ControlID.EffectsKnob2)
            {
                if (exModule.ExpressionModeBehavior != ExpressionPedalExpressionModeBehavior.Off)
                {
                    //If our preset has an exModule we must ensure it is set to NoBehavior to ensure it doesn't persist ah the next preset
                    var tmp_exMod = new ExpressionPedalModule
                    {
                        VolumeModeBehavior = ExpressionPedalVolumeModeBehavior.Volume,
                        ExpressionModeBehavior = ExpressionPedalExpressionModeBehavior.Off,
                        HeelSetting = 0,
                        ToeSetting = 65535,
                        PedalMode = ExpressionPedalMode.Volume,
                        BypassEffectWhenVolumeMode = false,
                    };
                    SendExpressionPedal(tmp_exMod, 0, 65535, ControlID.EffectsKnob2, (ushort)presetNum, false);
                }
                else
                {
                    // Here the pedal's expression behaviour is already Off, so the supplied module
                    // is sent unchanged.
                    SendExpressionPedal(exModule, 0, 65535, ControlID.EffectsKnob2, (ushort)presetNum, false);    
                }
            }

            // USB gain is sent only when the capability set allows it and an amp module was in the
            // list, so presets without an amp skip it; the message is addressed to EffectsKnob1.
            if (DeviceCapabilities.PresetCapabilities.SupportsUsbGainControl)
            {
                if (AmpPresent)
                {
                    PresetDataUsbGainMessage UsbMsg = new PresetDataUsbGainMessage();

                    UsbMsg.ID = ControlID.EffectsKnob1;
                    UsbMsg.Position = (ushort)presetNum;
                    UsbMsg.UsbGain = UsbGain;
                    QueueMessage(UsbMsg);
                }
            }
            
            // One completion message for the header's knob closes the whole sequence queued above.
            QueueMessage(new PresetDataCompleteMessage(header_msg.ID));
        }

        /// <summary>
        /// Queues one amp message; with sendCompleteMessage true it also closes the preset for that
        /// knob, which SaveFxPresetToAmp avoids by passing false.
        /// </summary>
        public void SendAmpModule(FXModule ampModule, ControlID knobType, ushort Position, bool sendCompleteMessage)
        {
            QueueMessage(new PresetAmpModuleMessage(ampModule, knobType, Position));
            if (sendCompleteMessage)
                QueueMessage(new PresetDataCompleteMessage(knobType));
        }

        /// <summary>
        /// Override without knob or slot: the pedal message keeps whatever ID and Position
        /// PresetDataExpressionPedal sets, and the completion message uses its parameterless
        /// constructor.
        /// </summary>
        public override void SendExpressionPedalMessage(ExpressionPedalModule module, ushort volHeel, ushort volToe, bool sendCompleteMessage)
        {
            PresetDataExpressionPedal pedal = new PresetDataExpressionPedal(module);
            pedal.VolumeHeel = volHeel;
            pedal.VolumeToe = volToe;
            QueueMessage(pedal);

            if (sendCompleteMessage)
                QueueMessage(new PresetDataCompleteMessage());
        }

        /// <summary>
        /// Variant used by preset saves: it stamps the pedal message with the knob and slot so that
        /// it belongs to the preset being written.
        /// </summary>
        public void SendExpressionPedal(ExpressionPedalModule module, ushort volHeel, ushort volToe, ControlID knobType, ushort Position, bool sendCompleteMessage)
        {
            PresetDataExpressionPedal pedal = new PresetDataExpressionPedal(module);
            pedal.VolumeHeel = volHeel;
            pedal.VolumeToe = volToe;
            pedal.ID = knobType;
            pedal.Position = Position;
            QueueMessage(pedal);

            if (sendCompleteMessage)
                QueueMessage(new PresetDataCompleteMessage(knobType));
        }
        
        /// <summary>
        /// Restores from a folder with one subfolder per knob, each holding .fuse XML files. Every
        /// file is replayed through SaveFxPresetToAmp, so all of its messages are queued between
        /// the opening Restore and closing RestoreComplete messages.
        /// </summary>
        public override void SendRestore(String rPath)
        {        
            // The opening message requests an acknowledgement and covers all presets; the same
            // 2000 is passed to QueueMessage for the closing message.
            QueueMessage(new BackupMessage { Flags = HIDConstants.HID_FLAG_SINGLE_MESSAGE_WITH_ACK, PresetNumber = 0, Operation = BackupRestoreOperation.Restore, IsForAllPresets = true }, 2000);

            //Read the Effect Knob 1:
            String knob1Path = Path.Combine(rPath, DeviceCapabilities.PresetKnob1);
            DirectoryInfo di = new DirectoryInfo(knob1Path);
            // Files are taken in the order the file system lists them, so presets are not sent in
            // slot order unless that listing happens to be sorted.
            FileInfo[] fileArray = di.GetFiles("*.fuse");

            foreach (FileInfo fi in fileArray)
            {
                byte presetNum = 0;
                // A missing UsbGain element or Name attribute throws and ends the restore
                // part-way, because only ArgumentOutOfRangeException is caught below.
                XDocument ldDoc = XDocument.Parse(System.IO.File.ReadAllText(fi.FullName));
                FXModule amp = new FXModule(DeviceCapabilities.PresetCapabilities, ldDoc.Root.Element("Amplifier"));
                FXModule pedal = new FXModule(DeviceCapabilities.PresetCapabilities, ldDoc.Root.Element("Stompbox"));
                byte USBGain = System.Convert.ToByte(ldDoc.Root.Element("UsbGain").Value);
                // The slot comes from the file name. For "07_Clean" the first two characters are
                // digits, so "07_" becomes "07" and then 7. A name shorter than three characters
                // makes Remove throw, and the whole name is parsed instead, so "5" gives 5. A
                // longer name that doesn't start with two digits leaves the slot at 0.
                try
                {
                    string presetFilenameAndName = System.IO.Path.GetFileNameWithoutExtension(fi.FullName).Remove(0, 3);
                    if (System.IO.Path.GetFileNameWithoutExtension(fi.FullName).Substring(0, 2).All(char.IsDigit))
                    {
                        string substring = System.IO.Path.GetFileNameWithoutExtension(fi.FullName).Substring(0, 3);
                        presetNum = Convert.ToByte(substring.Remove(2, 1));
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                    presetNum = Convert.ToByte(System.IO.Path.GetFileNameWithoutExtension(fi.FullName));
                }
                List<FXModule> modul = new List<FXModule>();
                modul.Add(amp);
                modul.Add(pedal);
                // Knob-1 files pass no pedal, so the pedal messages are skipped unless the header
                // lands on knob 2.
                SaveFxPresetToAmp(modul, presetNum, Convert.ToString((ldDoc.Root.Attribute("Name").Value)), null, USBGain);

                // Only slots below the knob-1 preset count are reported; Position is presetNum
                // plus one, so slot 7 is reported as 8.
                if (presetNum < DeviceCapabilities.PresetCountKnob1)
                {
                    EffectPresetInfo info = new EffectPresetInfo();
                    info.FxModules = modul;
                    info.KnobType = KnobPosition.One;
                    info.Position = presetNum + 1;
                    info.Name = Convert.ToString((ldDoc.Root.Attribute("Name").Value));
                    info.USBGain = USBGain;
                    // The backing field starts as an empty delegate, so it is raised directly
                    // without a null check.
                    UpdateFXPresetItemEventHandler(this, new EffectPresetInfoEventArgs(info));
                }
            }

            //Read the Effect Knob 2:
            String knob2Path = Path.Combine(rPath, DeviceCapabilities.PresetKnob2);
            di = new DirectoryInfo(knob2Path);
            fileArray = di.GetFiles("*.fuse");

            foreach (FileInfo fi in fileArray)
            {
                byte presetNum = 0;
                XDocument ldDoc = XDocument.Parse(System.IO.File.ReadAllText(fi.FullName));
                // Knob-2 files carry Modulation, Delay, Reverb and FirstExpressionPedal elements;
                // the pedal is passed into the save, and the USB gain is fixed at 0.
                FXModule mod_ = new FXModule(DeviceCapabilities.PresetCapabilities, ldDoc.Root.Element("Modulation"));
                FXModule del = new FXModule(DeviceCapabilities.PresetCapabilities, ldDoc.Root.Element("Delay"));
                FXModule rev = new FXModule(DeviceCapabilities.PresetCapabilities, ldDoc.Root.Element("Reverb"));
                ExpressionPedalModule expressionPedal = new ExpressionPedalModule(ldDoc.Root.Element("FirstExpressionPedal"));
                try
                {
                    string presetFilenameAndName = System.IO.Path.GetFileNameWithoutExtension(fi.FullName).Remove(0, 3);
                    if (System.IO.Path.GetFileNameWithoutExtension(fi.FullName).Substring(0, 2).All(char.IsDigit))
                    {
                        string substring = System.IO.Path.GetFileNameWithoutExtension(fi.FullName).Substring(0, 3);
                        presetNum = Convert.ToByte(substring.Remove(2, 1));
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                    presetNum = Convert.ToByte(System.IO.Path.GetFileNameWithoutExtension(fi.FullName));
                }
                List<FXModule> modul = new List<FXModule>();
                modul.Add(mod_);
                modul.Add(del);
                modul.Add(rev);
                SaveFxPresetToAmp(modul, presetNum, Convert.ToString((ldDoc.Root.Attribute("Name").Value)), expressionPedal, 0);

                // Unlike knob 1, every knob-2 file is reported, with no check against a preset
                // count.
                EffectPresetInfo info = new EffectPresetInfo();
                info.FxModules = modul;
                info.KnobType = KnobPosition.Two;
                info.Position = presetNum + 1;
                info.Name = Convert.ToString((ldDoc.Root.Attribute("Name").Value));
                info.ExpModule = expressionPedal;
                info.USBGain = 0;
                UpdateFXPresetItemEventHandler(this, new EffectPresetInfoEventArgs(info));
            }
            // The closing message sets IsAckRequired instead of the flag constant used by the
            // opening message, and marks the restore complete for all presets.
            QueueMessage(new BackupMessage { IsAckRequired = true, IsForAllPresets = true, Operation = BackupRestoreOperation.RestoreComplete, PresetNumber = 0 }, 2000);

        }

        /// <summary>
        /// Fixed capability set that supplies the knob folder names, the knob-1 preset count and
        /// the USB gain support used above.
        /// </summary>
        public override DeviceCapabilities DeviceCapabilities
        {
            get { return DeviceCapabilities.SuperchampCapabilities; }
        }

        public override String Name
        {
            get { return "SuperChampX2"; }
        }

        /// <summary>
        /// Backing field for UpdatePresetItem, initialised to a no-op delegate so it is never null.
        /// </summary>
        private EventHandler<CurrentPresetEventArgs> UpdatePresetItemEventHandler = delegate { return; };
        public override event EventHandler<CurrentPresetEventArgs> UpdatePresetItem
        {
            // Lock-free add: combine the handler with the current list and retry until
            // CompareExchange confirms that no other thread replaced the field in between; remove
            // below uses the same loop with Delegate.Remove.
            add 
            {
                EventHandler<CurrentPresetEventArgs> oldHandler;
                EventHandler<CurrentPresetEventArgs> newHandler;

                do
                {
                    oldHandler = UpdatePresetItemEventHandler;
                    newHandler = (EventHandler<CurrentPresetEventArgs>)System.Delegate.Combine(oldHandler, value);
                }
                while (oldHandler != System.Threading.Interlocked.CompareExchange<EventHandler<CurrentPresetEventArgs>>(ref UpdatePresetItemEventHandler, newHandler, oldHandler));
            }

            remove 
            {
                EventHandler<CurrentPresetEventArgs> oldHandler;
                EventHandler<CurrentPresetEventArgs> newHandler;

                do
                {
                    oldHandler = UpdatePresetItemEventHandler;
                    newHandler = (EventHandler<CurrentPresetEventArgs>)System.Delegate.Remove(oldHandler, value);
                }
                while (oldHandler != System.Threading.Interlocked.CompareExchange<EventHandler<CurrentPresetEventArgs>>(ref UpdatePresetItemEventHandler, newHandler, oldHandler));
            }
        }

        /// <summary>
        /// Backing field for UpdateFXPresetItem, raised by SendRestore; it also starts as a no-op
        /// delegate and uses the same compare-exchange accessors.
        /// </summary>
        private EventHandler<EffectPresetInfoEventArgs> UpdateFXPresetItemEventHandler = delegate { return; };
        public override event EventHandler<EffectPresetInfoEventArgs> UpdateFXPresetItem
        {
            add
            {
                EventHandler<EffectPresetInfoEventArgs> oldHandler;
                EventHandler<EffectPresetInfoEventArgs> newHandler;

                do
                {
                    oldHandler = UpdateFXPresetItemEventHandler;
                    newHandler = (EventHandler<EffectPresetInfoEventArgs>)System.Delegate.Combine(oldHandler, value);
                }
                while (oldHandler != System.Threading.Interlocked.CompareExchange<EventHandler<EffectPresetInfoEventArgs>>(ref UpdateFXPresetItemEventHandler, newHandler, oldHandler));
            }

            remove
            {
                EventHandler<EffectPresetInfoEventArgs> oldHandler;
                EventHandler<EffectPresetInfoEventArgs> newHandler;

                do
                {
                    oldHandler = UpdateFXPresetItemEventHandler;
                    newHandler = (EventHandler<EffectPresetInfoEventArgs>)System.Delegate.Remove(oldHandler, value);
                }
                while (oldHandler != System.Threading.Interlocked.CompareExchange<EventHandler<EffectPresetInfoEventArgs>>(ref UpdateFXPresetItemEventHandler, newHandler, oldHandler));
            }
        }
    }
}
