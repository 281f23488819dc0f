/*
 * Supports the second Mustang Mini model under product ids 24 and 25, reusing the preset, restore
 * and system-settings behaviour of MustangMiniDevice. It changes only the id handling, firmware
 * path, capabilities and name. The base constructor runs first with the same id, and its branches
 * for 16 and 17 do not match 24 or 25, so this constructor does the setup for those ids.
 */
namespace Jalvavik.Fuse.DevComms
{
    using System;
    using System.IO;

    using NLog;

    using Jalvavik.Fuse.DevComms.Events;
    using Jalvavik.Fuse.DevComms.Messages;
    using Jalvavik.Fuse.SoldaTor;
    using Jalvavik.Fuse.GeneralUtil;


    [DevicePid(25)]
    [DevicePid(24)] 
    public class MustangMiniV2Device : MustangMiniDevice
    {
        private static Logger _logger = LogManager.GetCurrentClassLogger();

        public override string DefaultFirmwarePath
        {
            get
            {
                return GlobalStrings.DEFAULT_FIRMWARE_BASE_PATH + "MustangMiniV2" + Path.DirectorySeparatorChar + "MustangMiniV2.upd";
            }
        }

        public MustangMiniV2Device(ICommunicationLayer commLayer, short pid)
            : base(commLayer, pid)
        {

            // Id 24 is the running amp: the handshake, sync, preset data and version handlers are
            // attached before the layer is initialised in endpoint-writer mode and the serial
            // number is read.
            if (pid == 24)
            {
                OperationalMode = ConnectionState.AudioHID;
                _logger.Debug("Connected to Mustang Mini V2 in AudioHID mode");

                HandshakeReceived += new EventHandler<DeviceMessageEventArgs<HandshakeMessage>>(handleHandshakeReceived);

                SyncStarted += new EventHandler<DeviceMessageEventArgs<SyncMessage>>(handleSyncStarted);
                PresetDataReceived += new EventHandler<DeviceMessageEventArgs<PresetDataMessage>>(handlePresetDataReceived);
                VersionRequestResponseReceived += new EventHandler<DeviceMessageEventArgs<VersionRequestResponseMessage>>(handleVersionRequestResponseReceived);
                _commLayer.Init(0, CommunicationLayer.UsbCommunicationMode.EndpointWriter);
                SerialNumber = _commLayer.SerialNumber;
            }
            else if ((pid == 17)  || (pid == 25))
            {
                // Ids 17 and 25 select boot mode, where only handshakes are handled and the device
                // is marked as being in firmware update mode.
                _commLayer.Init(0, CommunicationLayer.UsbCommunicationMode.EndpointWriter);
                SerialNumber = _commLayer.SerialNumber;
                OperationalMode = ConnectionState.MustangFamilyFirmwareUpdateMode;
                _logger.Debug("Connected to Mustang Mini V2 Boot");

                HandshakeReceived += new EventHandler<DeviceMessageEventArgs<HandshakeMessage>>(handleHandshakeReceived);
            }

        }

        public override DeviceCapabilities DeviceCapabilities
        {
            // Returning the V2 capabilities makes the inherited restore code read preset sections
            // according to this model's capabilities.
            get { return DeviceCapabilities.MustangMiniV2Capabilities; }
        }

        public override string Name
        {
            get
            {
                return "Mustang Mini V2";
            }
        }

    }
}
