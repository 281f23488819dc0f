using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Jalvavik.Fuse.DevComms.CommunicationLayer;
using Jalvavik.Fuse.DevComms.Events;
using Jalvavik.Fuse.DevComms.Messages;
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.Messages.EffectsKnobs;
using Jalvavik.Fuse.PresetLib;
using Jalvavik.Fuse.SoldaTor;
using NLog;

namespace Jalvavik.Fuse.DevComms
{
    /// <summary>
    /// Base of the Mustang family of devices: connects them, sends presets in the packets of the preset data messages,
    /// compiles the presets the amp sends back and follows acknowledgements, version and firmware updates.
    /// </summary>
    public abstract class MustangDevice : BaseDevice
    {
        private static Logger _logger = LogManager.GetCurrentClassLogger();

        // Normal and boot (firmware update) product ids of the plain Mustang models, whose constructors are empty.
        private static readonly short[] PlainMustangPids = { 0x0004, 0x0005, 0x0014, 0x0016 };
        private static readonly short[] PlainMustangBootPids = { 0x0006, 0x0007, 0x0015, 0x0017 };

        /// <summary>
        /// File data goes out in chunks of this size, so 130 bytes become segments 0, 1 and 2 of
        /// 60, 60 and 10 bytes.
        /// </summary>
        private const int MaxFileDataSegment = 60;

        private VersionRequestResponseMessage _version;
        /// <summary>
        /// In InitialState, module packets are dropped until a preset info header or a Name packet
        /// arrives.
        /// </summary>
        private MessageCompilationState _compilationState = MessageCompilationState.InitialState;
        private Preset _compiledPreset;
        private bool _compiledPresetIsCurrent;
        /// <summary>
        /// Non-null while an effect-knob preset is being received. Module packets then go to it
        /// instead of _compiledPreset.
        /// </summary>
        private KnobListItemReceivedMessage _compiledKnobPreset;

        /// <summary>
        /// Handlers are wired by pid. Plain models get the handshake, sync, preset data and version
        /// handlers, but boot pids only the handshake handler, so in boot mode this constructor
        /// never sets _version. Other pids match neither branch.
        /// </summary>
        internal MustangDevice(ICommunicationLayer commLayer, short pid)
            : base(commLayer, pid)
        {
            if (PlainMustangPids.Contains(pid))
            {
                OperationalMode = ConnectionState.AudioHID;
                _logger.Debug("Connected to {0} in AudioHID mode", DeviceCapabilities.DeviceFirmwareName);
                HandshakeReceived += handleHandshakeReceived;
                SyncStarted += handleSyncStarted;
                PresetDataReceived += handlePresetDataReceived;
                VersionRequestResponseReceived += handleVersionRequestResponseReceived;
                _commLayer.Init(0, UsbCommunicationMode.EndpointWriter);
                SerialNumber = _commLayer.SerialNumber;
            }
            else if (PlainMustangBootPids.Contains(pid))
            {
                _commLayer.Init(0, UsbCommunicationMode.EndpointWriter);
                SerialNumber = _commLayer.SerialNumber;
                OperationalMode = ConnectionState.MustangFamilyFirmwareUpdateMode;
                _logger.Debug("Connected to {0} Boot", DeviceCapabilities.DeviceFirmwareName);
                HandshakeReceived += handleHandshakeReceived;
            }

            // The name header of a preset is a preset info packet.
            PresetInfoReceived += handlePresetInfoReceived;
            // Queued whatever the pid. The answer is kept only where
            // handleVersionRequestResponseReceived is subscribed.
            QueueMessage(new VersionRequestMessage());
        }

        public override string Name
        {
            get { return DeviceCapabilities.DeviceFirmwareName; }
        }

        public override string FirmwareVersion
        {
            // Empty until a version response has been handled.
            get { return _version == null ? string.Empty : _version.ToString(); }
        }

        public override Version FirmwareVersionDetail
        {
            get { return _version == null ? null : new Version(_version.VersionMajor, _version.VersionMinor, _version.VersionBuild); }
        }

        #region Events
        /// <summary>
        /// Each event starts with an empty delegate, so raising it needs no null check.
        /// </summary>
        public override event EventHandler<DeviceMessageEventArgs<PresetDataFxLoopMessage>> FxLoopBypassReceived = delegate { };
        public override event EventHandler<DeviceMessageEventArgs<PresetDataFxModuleMessage>> PresetFxModuleReceived = delegate { };
        public override event EventHandler<DeviceMessageEventArgs<PresetAmpModuleMessage>> PresetAmpReceived = delegate { };
        public override event EventHandler<DeviceMessageEventArgs<PresetDataExpressionPedal>> PresetExpressionReceived = delegate { };
        public override event EventHandler<DeviceMessageEventArgs<PresetDataUsbGainMessage>> UsbGainReceived = delegate { };
        public override event EventHandler<DeviceMessageEventArgs<KnobListItemReceivedMessage>> KnobListItemReceived = delegate { };
        public override event EventHandler<PresetListItemEventArgs> PresetListItemArrived = delegate { };
        public override event EventHandler<CurrentPresetEventArgs> CurrentPresetArrived = delegate { };
        public override event EventHandler<LoadPresetEventArgs> LoadPresetReceived = delegate { };
        public override event EventHandler<PresetDataEventArgs> SystemSettingsReceived = delegate { };
        public override event EventHandler<PresetDataEventArgs> AmpSaveReceived = delegate { };
        public override event EventHandler<CurrentPresetEventArgs> UpdatePresetItem = delegate { };
        public override event EventHandler<EffectPresetInfoEventArgs> UpdateFXPresetItem = delegate { };
        public override event EventHandler NeedFirmwareUpdate = delegate { };
        public override event EventHandler FirmwareUpdateCompleted = delegate { };
        public override event EventHandler FirmwareUpdateFailed = delegate { };
        #endregion

        #region Handlers
        /// <summary>
        /// Every handshake clears waitingForAck and, while monitoring, counts toward
        /// MessageHandshakeNumber. The update state changes only during a firmware update, and a
        /// failed status is checked before the end-with-OK case.
        /// </summary>
        protected void handleHandshakeReceived(object sender, DeviceMessageEventArgs<HandshakeMessage> e)
        {
            HandshakeMessage handshake = e.Message;
            waitingForAck = false;
            if (MonitorMessagesProgress)
            {
                MessageHandshakeNumber++;
            }

            if (CurrentFirmwareUpdateState == FirmwareUpdateState.NotUpdatingFirmware)
            {
                return;
            }
            if (handshake.HasFailedStatus)
            {
                CurrentFirmwareUpdateState = FirmwareUpdateState.FirmwareUpdateFailed;
                FirmwareUpdateFailed(this, EventArgs.Empty);
            }
            else if (handshake.IsFirmwareUpdateEnd && handshake.HasOkStatus)
            {
                CurrentFirmwareUpdateState = FirmwareUpdateState.WaitingForUserAmpOperations;
                FirmwareUpdateCompleted(this, EventArgs.Empty);
            }
        }

        protected void handleVersionRequestResponseReceived(object sender, DeviceMessageEventArgs<VersionRequestResponseMessage> e)
        {
            _version = e.Message;
            _logger.Debug("Firmware version " + _version);
        }

        /// <summary>
        /// A sync restarts compilation, so a preset half-received before it is dropped.
        /// </summary>
        protected void handleSyncStarted(object sender, DeviceMessageEventArgs<SyncMessage> e)
        {
            IsInSyncMode = true;
            _compilationState = MessageCompilationState.InitialState;
        }

        /// <summary>
        /// Starts a new whole preset from the info packet and drops any knob preset. A current
        /// preset outside a sync is reported through LoadPresetReceived at once, before its modules
        /// arrive.
        /// </summary>
        private void handlePresetInfoReceived(object sender, DeviceMessageEventArgs<PresetInfoMessage> e)
        {
            _compiledPreset = new Preset(DeviceCapabilities.PresetCapabilities, e.Message.RawBytes);
            _compiledPresetIsCurrent = e.Message.IsCurrentPreset;
            _compiledKnobPreset = null;
            _compilationState = MessageCompilationState.NameReceived;
            if (_compiledPresetIsCurrent && !IsInSyncMode)
            {
                LoadPresetReceived(this, new LoadPresetEventArgs(e.Message));
            }
        }

        protected void handlePresetDataReceived(object sender, DeviceMessageEventArgs<PresetDataMessage> e)
        {
            PresetDataMessage message = e.Message;
            byte[] bytes = message.RawBytes;
            // System, Save and Name packets are handled whatever the compilation state.
            switch (message.DataType)
            {
                case PresetDataType.System:
                    SystemSettingsReceived(this, new PresetDataEventArgs(message));
                    return;
                case PresetDataType.Save:
                    AmpSaveReceived(this, new PresetDataEventArgs(message));
                    return;
                case PresetDataType.Name:
                    // the header of an effect-knob preset
                    _compiledKnobPreset = new KnobListItemReceivedMessage(bytes);
                    _compilationState = MessageCompilationState.NameReceived;
                    return;
            }
            // Module packets with no header before them are ignored.
            if (_compilationState == MessageCompilationState.InitialState)
            {
                return;
            }

            switch (message.DataType)
            {
                case PresetDataType.Amp:
                    // The per-module event fires before the module joins the preset being
                    // compiled.
                    PresetAmpReceived(this, DeviceMessageEventArgs.Create(new PresetAmpModuleMessage(bytes)));
                    if (_compiledKnobPreset != null)
                        _compiledKnobPreset.AddAmpModule(bytes, DeviceCapabilities);
                    else
                        _compiledPreset.AmpModule = new PresetAmpModuleMessage(bytes).ToAmpModule(DeviceCapabilities);
                    _compilationState = MessageCompilationState.AmpReceived;
                    break;
                case PresetDataType.Stomp:
                case PresetDataType.Mod:
                case PresetDataType.Delay:
                case PresetDataType.Reverb:
                    var fxMessage = new PresetDataFxModuleMessage(bytes);
                    PresetFxModuleReceived(this, DeviceMessageEventArgs.Create(fxMessage));
                    if (_compiledKnobPreset != null)
                        _compiledKnobPreset.AddFxModule(bytes, DeviceCapabilities.PresetCapabilities);
                    else
                        _compiledPreset.AssignFxModule(fxMessage.ToFxModule(DeviceCapabilities.PresetCapabilities));
                    // This relies on Stomp, Mod, Delay and Reverb being consecutive, in the same
                    // order, in both enums. Delay, two after Stomp, gives StompReceived + 2.
                    _compilationState = MessageCompilationState.StompReceived + (message.DataType - PresetDataType.Stomp);
                    break;
                case PresetDataType.ExpPedal:
                    var pedalMessage = new PresetDataExpressionPedal(bytes);
                    PresetExpressionReceived(this, DeviceMessageEventArgs.Create(pedalMessage));
                    // Pedal index 0 fills the first module, and any other value fills the second.
                    if (_compiledKnobPreset != null)
                        _compiledKnobPreset.AddExpPedalModule(bytes);
                    else if (pedalMessage.PedalIndex == 0)
                        _compiledPreset.FirstExpressionModule = pedalMessage.ExpressionModule;
                    else
                        _compiledPreset.SecondExpressionModule = pedalMessage.ExpressionModule;
                    break;
                case PresetDataType.UsbAudio:
                    var gainMessage = new PresetDataUsbGainMessage(bytes);
                    UsbGainReceived(this, DeviceMessageEventArgs.Create(gainMessage));
                    if (_compiledKnobPreset != null)
                        _compiledKnobPreset.AddUSBGain(bytes);
                    else
                        _compiledPreset.UsbGain = gainMessage.UsbGain;
                    break;
                case PresetDataType.DataFxLoop:
                    var loopMessage = new PresetDataFxLoopMessage(bytes);
                    FxLoopBypassReceived(this, DeviceMessageEventArgs.Create(loopMessage));
                    // Only whole presets keep the loop state.
                    if (_compiledKnobPreset == null)
                        _compiledPreset.FxLoopStatus = loopMessage.BypassStatus;
                    break;
                case PresetDataType.Complete:
                    // The state returns to InitialState after presetCompiled, so packets after
                    // Complete wait for a new header.
                    _compilationState = MessageCompilationState.CompleteReceived;
                    presetCompiled();
                    _compilationState = MessageCompilationState.InitialState;
                    break;
            }
        }

        /// <summary>
        /// Routes the finished preset. A knob preset is checked first, then the current preset;
        /// anything else is a list item.
        /// </summary>
        private void presetCompiled()
        {
            if (_compiledKnobPreset != null)
            {
                KnobListItemReceived(this, DeviceMessageEventArgs.Create(_compiledKnobPreset));
                // Position is KnobIndex plus one, so knob index 0 is reported as position 1.
                UpdateFXPresetItem(this, new EffectPresetInfoEventArgs(new EffectPresetInfo
                {
                    KnobType = _compiledKnobPreset.PositionIndex,
                    Position = _compiledKnobPreset.KnobIndex + 1,
                    Name = _compiledKnobPreset.Name,
                    FxModules = _compiledKnobPreset.FxModules,
                    ExpModule = _compiledKnobPreset.ExpModule,
                    USBGain = _compiledKnobPreset.USBGain
                }));
                _compiledKnobPreset = null;
            }
            else if (_compiledPresetIsCurrent)
            {
                CurrentPresetArrived(this, new CurrentPresetEventArgs(_compiledPreset));
                if (IsInSyncMode)
                {
                    // the current preset comes last in a sync
                    _requestedSync = false;
                    InitialSyncComplete = true;
                    IsInSyncMode = false;
                }
            }
            else
            {
                PresetListItemArrived(this, new PresetListItemEventArgs(_compiledPreset));
                // During a sync only PresetListItemArrived fires. UpdatePresetItem is raised only
                // for presets arriving outside one.
                if (!IsInSyncMode)
                {
                    UpdatePresetItem(this, new CurrentPresetEventArgs(_compiledPreset));
                }
            }
        }
        #endregion

        #region Requests
        public override void sendSynchRequest()
        {
            // In firmware update mode no sync is sent, and NeedFirmwareUpdate is raised instead.
            if (OperationalMode == ConnectionState.MustangFamilyFirmwareUpdateMode)
            {
                NeedFirmwareUpdate(this, EventArgs.Empty);
                return;
            }
            sendDeviceSynchRequest();
        }

        public override void SetFirmwareProcessBeginningState()
        {
            MonitorMessagesProgress = true;
            CurrentFirmwareUpdateState = FirmwareUpdateState.UploadingUpdateFile;
        }

        public override void LoadPreset(int AmpSlot)
        {
            QueueMessage(new PresetLoadMessage(AmpSlot));
        }
        #endregion

        #region Presets out
        public override void SendPreset(Preset preset)
        {
            // Sends the whole preset as the current one, with FUSE data and the default ack
            // timeout.
            SendPreset(preset, ModuleDbType.eHidWholePresetType, true, false, true, DEFAULT_ACK_TIMEOUT);
        }

        /// <summary>
        /// Packets go in this order: info header, amp, effects, pedals, USB gain, loop, Complete,
        /// and then the FUSE file. With a reason other than the whole preset, only the amp or the
        /// effects whose FxType equals reason are sent, and pedals, gain and loop go only with a
        /// whole preset. nameOnly stops after the header.
        /// </summary>
        public override void SendPreset(Preset preset, ModuleDbType reason, bool isCurrent, bool nameOnly, bool includeFuseData, int ackTimeout)
        {
            PresetCapabilities capabilities = DeviceCapabilities.PresetCapabilities;
            // A null FUSE name goes out as an empty string.
            QueueMessage(new PresetInfoMessage
            {
                PresetNumber = preset.PresetNumber,
                Name = preset.FuseModule.Name ?? string.Empty,
                IsCurrentPreset = isCurrent,
                IsNameOnly = nameOnly
            }, ackTimeout);
            if (nameOnly)
            {
                return;
            }

            if (reason == ModuleDbType.eHidWholePresetType || reason == ModuleDbType.eHidAmpType)
            {
                QueueMessage(new PresetAmpModuleMessage(preset.AmpModule) { Position = preset.PresetNumber, IsCurrent = isCurrent }, ackTimeout);
            }
            foreach (FXModule module in preset.FxModules.Where(m => reason == ModuleDbType.eHidWholePresetType || m.FxType == reason))
            {
                QueueMessage(new PresetDataFxModuleMessage(module) { Position = preset.PresetNumber, IsCurrent = isCurrent }, ackTimeout);
            }
            if (reason == ModuleDbType.eHidWholePresetType)
            {
                if (capabilities.AllowsExpressionPedal && preset.FirstExpressionModule != null)
                {
                    QueueMessage(new PresetDataExpressionPedal(preset.FirstExpressionModule) { Position = preset.PresetNumber, IsCurrent = isCurrent }, ackTimeout);
                    // The second pedal goes only when the first one is set.
                    if (capabilities.SupportsDualExpressionPedals && preset.SecondExpressionModule != null)
                    {
                        QueueMessage(new PresetDataExpressionPedal(preset.SecondExpressionModule) { Position = preset.PresetNumber, IsCurrent = isCurrent }, ackTimeout);
                    }
                }
                if (capabilities.SupportsUsbGainControl)
                {
                    QueueMessage(new PresetDataUsbGainMessage { UsbGain = preset.UsbGain, Position = preset.PresetNumber, IsCurrent = isCurrent }, ackTimeout);
                }
                if (capabilities.SupportsFxBypassLoop)
                {
                    QueueMessage(new PresetDataFxLoopMessage { BypassStatus = preset.FxLoopStatus, Position = preset.PresetNumber, IsCurrent = isCurrent }, ackTimeout);
                }
            }
            QueueMessage(new PresetDataCompleteMessage(), ackTimeout);

            // FUSE data follows the Complete packet and is sent only when IsMustangFloor is true.
            if (includeFuseData && DeviceCapabilities.IsMustangFloor && preset.FuseModule != null)
            {
                SendFuseData(preset.FuseModule, preset.PresetNumber);
            }
        }

        public override void SavePresetToAmp(Preset preset, string presetName, byte presetNum)
        {
            QueueMessage(new PresetSaveMessage { PresetNumber = presetNum, PresetName = presetName ?? string.Empty });
        }

        public override void SendFxModule(FXModule fxModule, bool sendCompletedMessage)
        {
            // Current-preset form with Position 0 and ID Nil. Complete is left to the caller so
            // several modules can form one edit.
            QueueMessage(new PresetDataFxModuleMessage(fxModule));
            if (sendCompletedMessage)
                QueueMessage(new PresetDataCompleteMessage());
        }

        public override void SendFxModule(FXModule fxModule, ControlID knobType, ushort Position, bool sendCompleteMessage)
        {
            QueueMessage(new PresetDataFxModuleMessage(fxModule, knobType, Position));
            if (sendCompleteMessage)
                QueueMessage(new PresetDataCompleteMessage(knobType));
        }

        public override void SendAmpModule(FXModule ampModule, bool sendCompletedMessage)
        {
            QueueMessage(new PresetAmpModuleMessage(ampModule));
            if (sendCompletedMessage)
                QueueMessage(new PresetDataCompleteMessage());
        }

        public override void SendExpressionPedalMessage(ExpressionPedalModule module, ushort volHeel, ushort volToe, bool sendCompleteMessage)
        {
            // Heel and toe are outside ExpressionPedalModule, and the packet keeps only their high
            // byte.
            QueueMessage(new PresetDataExpressionPedal(module) { VolumeHeel = volHeel, VolumeToe = volToe });
            if (sendCompleteMessage)
                QueueMessage(new PresetDataCompleteMessage());
        }

        public override void SaveFxPresetToAmp(List<FXModule> fxModules, int presetNum, string presetName)
        {
            SaveFxPresetToAmp(fxModules, presetNum, presetName, null, 0);
        }

        /// <summary>
        /// Saves effects under a preset knob: modulations under the first knob, delays and reverbs under the second.
        /// </summary>
        public override void SaveFxPresetToAmp(List<FXModule> fxModules, int presetNum, string presetName, ExpressionPedalModule exModule, byte UsbGain)
        {
            // The Name data type is what the receive side takes as the start of a knob preset.
            PresetDataMessage header = new PresetDataMessage();
            header.DataType = PresetDataType.Name;
            header.Name = presetName;
            // The header ID chosen here is copied to every packet of the knob preset, Complete
            // included.
            header.ID = fxModules.Any(m => m.FxId != 0 && m.FxType == ModuleDbType.eHidModType) ? ControlID.PresetKnob1 : ControlID.PresetKnob2;
            header.Position = (ushort)presetNum;
            header.IsCurrent = true;
            header.IsModified = true;
            QueueMessage(header);
            foreach (FXModule module in fxModules)
            {
                // Each module goes without a Complete of its own. The single Complete closes the
                // whole set.
                SendFxModule(module, header.ID, (ushort)presetNum, false);
            }
            if (exModule != null)
            {
                QueueMessage(new PresetDataExpressionPedal(exModule) { ID = header.ID, Position = (ushort)presetNum });
            }
            if (DeviceCapabilities.PresetCapabilities.SupportsUsbGainControl)
            {
                QueueMessage(new PresetDataUsbGainMessage { ID = header.ID, Position = (ushort)presetNum, UsbGain = UsbGain });
            }
            QueueMessage(new PresetDataCompleteMessage(header.ID));
        }

        /// <summary>
        /// Sends a FUSE module as a file: a start packet with the file name, data packets and an end packet.
        /// </summary>
        public override void SendFuseData(FUSEModule fuseModule, ushort presetNum)
        {
            // "D2" pads to at least two digits, so preset 7 gives the prefix plus "07.fuse" and
            // preset 123 gives the prefix plus "123.fuse".
            string fileName = DeviceCapabilities.PresetCapabilities.PresetFilenamePrefix + presetNum.ToString("D2") + ".fuse";
            // The XML nodes of the FUSE output are joined with no separator and encoded as UTF-8.
            byte[] data = Encoding.UTF8.GetBytes(string.Concat(fuseModule.AsFileOutput().Nodes()));
            QueueMessage(new FileStartMessage { IsStartOfPacket = true, FileNameSegment = fileName });
            // Segment numbers are cast to byte and wrap to 0 after 255, that is, past 15360 bytes.
            // Empty data sends only the start and end packets.
            for (int offset = 0, segment = 0; offset < data.Length; offset += MaxFileDataSegment, segment++)
            {
                QueueMessage(new FileDataMessage
                {
                    SegmentNumber = (byte)segment,
                    DataSegment = data.Skip(offset).Take(MaxFileDataSegment).ToArray()
                });
            }
            // The end packet is a FUSE data clear command marked as end of packet.
            QueueMessage(new FuseDataMessage((byte)MessageReportType.PUD_FUSE_DATA_CLEAR) { Flags = HIDConstants.HID_FLAG_ISCMD | HIDConstants.HID_FLAG_DOACK, IsEndOfPacket = true });
        }

        public override void SendBandTrack(BandModule bandModule)
        {
            // All file path packets go before the struct packet.
            foreach (BandTrackFilePathMessage message in BandTrackFilePathMessage.Create(bandModule))
            {
                QueueMessage(message);
            }
            QueueMessage(new BandTrackStructMessage(bandModule));
        }

        /// <summary>
        /// Restores the presets of a backup folder into the amp's slots and the FUSE files into the FUSE folder.
        /// </summary>
        public override void SendRestore(string restorePath)
        {
            // Every "Presets" in the path is removed, so "Backup/Presets" gives "Backup/", where
            // the FUSE folder is looked for.
            string backupPath = restorePath.Replace("Presets", "");
            // Start and End packets bracket the restore. Both cover all presets and use a timeout
            // of 2000.
            QueueMessage(new BackupMessage { Flags = HIDConstants.HID_FLAG_SINGLE_MESSAGE_WITH_ACK, PresetNumber = 0, Operation = BackupRestoreOperation.Start, IsForAllPresets = true }, 2000);

            foreach (FileInfo file in new DirectoryInfo(restorePath).GetFiles("*.fuse"))
            {
                Preset preset = new Preset(DeviceCapabilities.PresetCapabilities);
                preset.LoadAmpFromFile(file.FullName);
                preset.LoadFxFromFile(file.FullName);
                preset.LoadFuseFromFile(file.FullName);
                if (DeviceCapabilities.PresetCapabilities.AllowsExpressionPedal)
                    preset.LoadExpPedalFromFile(file.FullName);
                if (DeviceCapabilities.PresetCapabilities.SupportsUsbGainControl)
                    preset.LoadUSBGainFromFile(file.FullName);
                if (DeviceCapabilities.PresetCapabilities.SupportsFxBypassLoop)
                    preset.LoadFxLoopBypassFromFile(file.FullName);

                string name = Path.GetFileNameWithoutExtension(file.FullName);
                try
                {
                    // A name of two or more characters sets the number only when its first two
                    // characters are digits. Otherwise the number stays as the new Preset has it.
                    if (name.Substring(0, 2).All(char.IsDigit))
                    {
                        preset.PresetNumber = Convert.ToByte(name.Substring(0, 2));
                        preset.PresetFilePath = name.Substring(0, 2);
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                    // file names too short to carry a number prefix are taken as the number itself
                    preset.PresetFilePath = name;
                    // Convert.ToByte throws FormatException for a name that is not a number, and
                    // only ArgumentOutOfRangeException is caught here.
                    preset.PresetNumber = Convert.ToByte(name);
                }
                preset.StorageLocation = MediaLocation.Amp;

                // Each file is sent whole as the current preset, saved to its slot and then
                // reported.
                SendPreset(preset);
                SavePresetToAmp(preset, preset.FuseModule.Name, preset.PresetNumber);
                UpdatePresetItem(this, new CurrentPresetEventArgs(preset));
            }

            DirectoryInfo fuseFolder = new DirectoryInfo(Path.Combine(backupPath, "FUSE"));
            if (fuseFolder.Exists)
            {
                foreach (FileInfo file in fuseFolder.GetFiles("*.fuse"))
                {
                    // Copies get the preset filename prefix and overwrite any file of the same
                    // name.
                    File.Copy(file.FullName, Path.Combine(GlobalStrings.AmpFuseFilesPath, DeviceCapabilities.PresetCapabilities.PresetFilenamePrefix + file.Name), true);
                }
            }

            QueueMessage(new BackupMessage { IsAckRequired = true, IsForAllPresets = true, Operation = BackupRestoreOperation.End, PresetNumber = 0 }, 2000);
        }
        #endregion
    }
}
