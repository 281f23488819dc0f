/*
 * Declares what the rest of the program can do with one connected device. Outgoing data goes
 * through QueueMessage, as raw bytes or typed DeviceMessage objects, or through the Send and Save
 * methods that take preset and module objects. Incoming messages reach callers as events, most
 * carrying a typed message in DeviceMessageEventArgs. Being an interface, it holds no state and
 * fixes no call order; both belong to the implementing class.
 */
using Jalvavik.Fuse.DevComms.Events;
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.PresetLib;
using System;
using System.Collections.Generic;
using DC=Jalvavik.Fuse.DevComms;
using MSG=Jalvavik.Fuse.DevComms.Messages;

namespace Jalvavik.Fuse.DevComms
{
    public interface IDevice
    {
        /// <summary>
        /// Typed as object, so comparing two Ids with == compares references; Equals is needed to
        /// get the underlying type's value comparison.
        /// </summary>
        object Id { get; }
        string Name { get; }
        Jalvavik.Fuse.GeneralUtil.DeviceCapabilities DeviceCapabilities { get; }
        bool Blocked { get; set; }

        FirmwareUpdateState CurrentFirmwareUpdateState { get; }
        void SetFirmwareProcessBeginningState();

        /// <summary>
        /// Obsolete without the error flag, so existing callers still build but get a warning
        /// steering them to the typed DeviceMessage overload.
        /// </summary>
        [System.Obsolete("Try to use QueueMessage(DeviceMessage message) instead.")]
        void QueueMessage( Byte[] message );
        void QueueMessage( MSG.DeviceMessage message );

        [System.Obsolete("Try to use QueueMessage(DeviceMessage message, int timeoutInMilliseconds) instead.")]
        void QueueMessage( Byte[] message , int timeoutInMilliseconds );
        /// <summary>
        /// The timeout is an int in milliseconds with no declared range, so what zero or a negative
        /// value means is up to the implementation.
        /// </summary>
        void QueueMessage( MSG.DeviceMessage message , int timeoutInMilliseconds );

        int FuseToAmpQueueLength();
        void LoadPreset( int AmpSlot );

        bool IsInSyncMode { get; set; }
        bool InitialSyncComplete { get; set; }
        /// <summary>
        /// Takes an HIDSystemTypeID while OperationalMode returns a ConnectionState, so reading
        /// that property back does not simply echo the value passed here.
        /// </summary>
        void SetOperationalMode( HIDSystemTypeID mode );
        void StartProcessing();
        void StopProcessing();

        string DefaultFirmwarePath { get; }
        string GetStorageLocation( FileLocations location );

        string FirmwareVersion { get; }
        string SerialNumber { get; }
        /// <summary>
        /// Prefer this to FirmwareVersion for ordering: Version compares component by component, so
        /// 1.10 is newer than 1.9, while an ordinal string comparison puts "1.10" before "1.9".
        /// </summary>
        Version FirmwareVersionDetail { get; }

        bool WaitingForAck { get; }
        ConnectionState OperationalMode { get; }

        ushort BootHeaderSize { get; }

        bool MonitorMessagesProgress { get; set; }

        // Event handling
        event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;
        /// <summary>
        /// The generic argument ties each of these events to exactly one message class, fixed at
        /// build time.
        /// </summary>
        event EventHandler<DeviceMessageEventArgs<MSG.TunerControlMessage>> TunerControlReceived;
        event EventHandler<DeviceMessageEventArgs<MSG.TunerInfoMessage>> TunerInfoReceived;
        event EventHandler<DeviceMessageEventArgs<MSG.MediaStateMessage>> MediaStateReceived;
        event EventHandler<DeviceMessageEventArgs<MSG.LoadFxModuleMessage>> FxModuleReceived;
        event EventHandler<DeviceMessageEventArgs<MSG.CommunicationStatusMessage>> CommunicationStatusChanged;
        event EventHandler<DeviceMessageEventArgs<MSG.SyncMessage>> SyncStarted;
        event EventHandler<DeviceMessageEventArgs<MSG.BandTrackFilePathMessage>> BandTrackFileInfoReceived;
        event EventHandler<DeviceMessageEventArgs<MSG.BandTrackStructMessage>> BandTrackReceived;
        event EventHandler<DeviceMessageEventArgs<MSG.PresetInfoMessage>> PresetInfoReceived;
        event EventHandler<DeviceMessageEventArgs<MSG.FuseDataMessage>> FuseDataReceived;
        event EventHandler<DeviceMessageEventArgs<MSG.DriveStatusMessage>> DriveStatusReceived;
        event EventHandler<DeviceMessageEventArgs<MSG.BackupMessage>> BackupStarted;
        event EventHandler<DeviceMessageEventArgs<MSG.HandshakeMessage>> HandshakeReceived;
        event EventHandler<DeviceMessageEventArgs<MSG.KnobPositionMessage>> KnobPositionReceived;
        event EventHandler<DeviceMessageEventArgs<MSG.PresetDataMessage>> PresetDataReceived;
        event EventHandler<DeviceMessageEventArgs<MSG.PresetDataFxModuleMessage>> PresetFxModuleReceived;
        event EventHandler<DeviceMessageEventArgs<MSG.PresetAmpModuleMessage>> PresetAmpReceived;
        event EventHandler<DeviceMessageEventArgs<MSG.PresetDataExpressionPedal>> PresetExpressionReceived;
        event EventHandler<DeviceMessageEventArgs<MSG.KnobListItemReceivedMessage>> KnobListItemReceived;
        event EventHandler<DeviceMessageEventArgs<MSG.PresetDataUsbGainMessage>> UsbGainReceived;
        event EventHandler<DeviceMessageEventArgs<MSG.PresetDataFxLoopMessage>> FxLoopBypassReceived;
        event EventHandler<DeviceMessageEventArgs<MSG.VersionRequestResponseMessage>> VersionRequestResponseReceived;
        event EventHandler<DeviceMessageEventArgs<MSG.FxParamAdjustMessage>> FxParamAdjustReceived;
        event EventHandler<DeviceMessageEventArgs<MSG.DeviceModeMessage>> DeviceModeReceived;
        /// <summary>
        /// Plain EventHandler events carry only sender and EventArgs, so a handler needing details
        /// must read them from the device's properties, such as CurrentFirmwareUpdateState.
        /// </summary>
        event EventHandler NeedFirmwareUpdate;
        event EventHandler GoingToMassStorage;

        event EventHandler Disconnected;
        event EventHandler SyncModeChanged;
        event EventHandler FirmwareUpdateStateChanged;
        event EventHandler FirmwareUpdateCompleted;
        event EventHandler FirmwareUpdateFailed;
        event EventHandler MessageQueueProgressChanged;
        /// <summary>
        /// CurrentPresetArrived and UpdatePresetItem share one args type, as do
        /// SystemSettingsReceived and AmpSaveReceived, so one handler method can serve both events
        /// of a pair.
        /// </summary>
        event EventHandler<PresetListItemEventArgs> PresetListItemArrived;
        event EventHandler<CurrentPresetEventArgs> CurrentPresetArrived;
        event EventHandler<LoadPresetEventArgs> LoadPresetReceived;
        event EventHandler<PresetDataEventArgs> SystemSettingsReceived;
        event EventHandler<PresetDataEventArgs> AmpSaveReceived;
        event EventHandler<CurrentPresetEventArgs> UpdatePresetItem;
        event EventHandler<EffectPresetInfoEventArgs> UpdateFXPresetItem;
        
        // Send methods - Effects
        void SendFxModule( FXModule fxModule , bool sendCompletedMessage );
        void SendFxModule(FXModule fxModule, Jalvavik.Fuse.GeneralUtil.ControlID knobType, UInt16 Position, bool sendCompleteMessage);
        void SaveFxPresetToAmp( List<FXModule> fxModules , int presetNum , string presetName );
        /// <summary>
        /// Adds an expression pedal module and a USB gain typed as Byte, which limits the gain to
        /// 0–255.
        /// </summary>
        void SaveFxPresetToAmp( List<FXModule> fxModules, int presetNum, string presetName, ExpressionPedalModule exModule, Byte UsbGain );
        void SendAmpModule( FXModule ampModule, bool sendCompletedMessage);

        // Send methods - Presets
        void SavePresetToAmp(Preset preset, string presetName, byte presetNum);
        
        void SendFuseData( FUSEModule fuseModule , UInt16 presetNum );
        void SendBandTrack(BandModule bandModule);
        void SendPreset(Preset preset);
        /// <summary>
        /// Exposes the reason, current, name-only and FUSE-data choices and an ack timeout that the
        /// single-argument overload leaves to the implementation.
        /// </summary>
        void SendPreset(Preset preset, ModuleDbType reason, bool isCurrent, bool nameOnly, bool includeFuseData, int ackTimeout);
        
        /// <summary>
        /// Heel and toe volumes are UInt16, so each lies in 0–65535; nothing here requires heel to
        /// be below toe.
        /// </summary>
        void SendExpressionPedalMessage( ExpressionPedalModule module , UInt16 volHeel , UInt16 volToe, bool sendCompleteMessage );
        
        void SendFxModuleCompleteMessage( ModuleDbType fxType ); 
        void Reboot();
        void SendRestore( string restorePath );
        void sendSynchRequest();

        void DisableSyncForFirmwareUpdater();

    }
}
