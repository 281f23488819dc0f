/*
 * Binds PIDs 0x001A and 0x001B to a subclass of the Mustang Floor device. It inherits SendRestore
 * and the preset event, and replaces the firmware path, name and capability set. Because
 * DeviceCapabilities is virtual, the inherited restore loads preset sections according to the V2
 * capability set.
 */
using System;
using NLog;
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.DevComms.Events;
using Jalvavik.Fuse.DevComms.Messages;
using System.IO;
using Jalvavik.Fuse.SoldaTor;

namespace Jalvavik.Fuse.DevComms
{
    [DevicePid(0x001A)]
    [DevicePid(0x001B)]
    public class MustangFloorV2Device : MustangFloorDevice
    {
        private static Logger _logger = LogManager.GetCurrentClassLogger();

        public override string DefaultFirmwarePath
        {
            get
            {
                return GlobalStrings.DEFAULT_FIRMWARE_BASE_PATH + "MustangFloorV2" + System.IO.Path.DirectorySeparatorChar + "MustangFloorV2.upd";
            }
        }

        /// <summary>
        /// The base constructor runs first, but its checks test only 0x0012 and 0x0013. So for
        /// 0x001A and 0x001B, the mode, handlers, Init and serial number are set only by the
        /// branches below.
        /// </summary>
        public MustangFloorV2Device(ICommunicationLayer commLayer, Int16 pid)
            : base(commLayer, pid)
        {
            // 0x001A gets the full AudioHID setup: handshake, sync, preset data and version
            // handlers, then Init, then the serial number read.
            if (pid == 0x001A)
            {
                OperationalMode = ConnectionState.AudioHID;
                _logger.Debug("Connected to Mustang Floor V2 in AudioHID mode");
                HandshakeReceived += new EventHandler<DeviceMessageEventArgs<HandshakeMessage>>(handleHandshakeReceived);
                SyncStarted += new EventHandler<DeviceMessageEventArgs<SyncMessage>>(handleSyncStarted);
                PresetDataReceived += new EventHandler<DeviceMessageEventArgs<PresetDataMessage>>(handlePresetDataReceived);
                VersionRequestResponseReceived += new EventHandler<DeviceMessageEventArgs<VersionRequestResponseMessage>>(handleVersionRequestResponseReceived);
                _commLayer.Init((int)CommunicationLayer.UsbFirmwareMode.AudioHid, CommunicationLayer.UsbCommunicationMode.EndpointWriter);
                SerialNumber = _commLayer.SerialNumber;
            }
            else if (pid == 0x0013 || pid == 0x001B)
            {
                _commLayer.Init((int)CommunicationLayer.UsbFirmwareMode.AudioHid, CommunicationLayer.UsbCommunicationMode.EndpointWriter);
                SerialNumber = _commLayer.SerialNumber;
                OperationalMode = ConnectionState.MustangFamilyFirmwareUpdateMode;
                _logger.Debug("Connected to Mustang Floor V2 Boot");
                HandshakeReceived += new EventHandler<DeviceMessageEventArgs<HandshakeMessage>>(handleHandshakeReceived);
            }            
        }

        public override DeviceCapabilities DeviceCapabilities
        {
            get
            {
                return DeviceCapabilities.MustangFloorV2Capabilities;
            }
        }

        public override String Name
        {
            get
            {
                return "Mustang Floor V2";
            }
        }
    }
}
