/*
 * Drives an external USB guitar device through the shared device base class. The constructor uses
 * the product id to choose normal audio mode or boot mode, attaches the matching base-class
 * handlers and opens the communication layer on that mode's interface. In boot mode it also starts
 * the firmware-update state at the upload step. The capabilities and display name come from a
 * fixed capability set, and UpdatePresetItem uses lock-free delegate updates.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.DevComms.Messages;
using Jalvavik.Fuse.PresetLib;
using Jalvavik.Fuse.Messages.EffectsKnobs;
using NLog;
using System.Diagnostics;
using Jalvavik.Fuse.DevComms.Events;
using Jalvavik.Fuse.SoldaTor;

namespace Jalvavik.Fuse.DevComms
{
    /// <summary>
    /// The constructor handles only ids 40 and 41; any other id keeps the Disconnected state it
    /// sets first.
    /// </summary>
    [DevicePid(40)]
    [DevicePid(41)]
    public class UsbGuitarExternalDevice : MustangDevice
    {
        public override String DefaultFirmwarePath
        {
            get
            {
                return GlobalStrings.DEFAULT_FIRMWARE_BASE_PATH + "JalvavikSLIDE" + Path.DirectorySeparatorChar + "JalvavikSLIDE.upd";
            }
        }

        private static Logger _logger = LogManager.GetCurrentClassLogger();

        public UsbGuitarExternalDevice(ICommunicationLayer commLayer, short pid)
            : base(commLayer, pid)
        {
            // Starts Disconnected with syncing off, so an unhandled id leaves the layer
            // uninitialised.
            OperationalMode = ConnectionState.Disconnected;
            ShouldSync = false;
            if (pid == 40)
            {
                OperationalMode = ConnectionState.AudioHID;
                _logger.Debug(@"Connected to " + this.Name + " in AudioHID mode");
                this.HandshakeReceived += handleHandshakeReceived;
                this.PresetDataReceived += handlePresetDataReceived;
                this.VersionRequestResponseReceived += handleVersionRequestResponseReceived;
                // Audio mode opens interface 2, while boot mode below opens interface 0; in both
                // modes the serial number is read only after Init.
                _commLayer.Init(2, Jalvavik.Fuse.DevComms.CommunicationLayer.UsbCommunicationMode.EndpointWriter);
                this.SerialNumber = _commLayer.SerialNumber;
            }
            else if (pid == 41)
            {
                // Boot mode sets a 512-byte boot header size and attaches the handshake and
                // version handlers, but no preset handler.
                BootHeaderSize = 512;
                _commLayer.Init(0, Jalvavik.Fuse.DevComms.CommunicationLayer.UsbCommunicationMode.EndpointWriter);
                this.SerialNumber = _commLayer.SerialNumber;
                OperationalMode = ConnectionState.MustangFamilyFirmwareUpdateMode;
                // Connecting in boot mode puts the firmware-update state straight at the upload
                // step, skipping the earlier states of FirmwareUpdateState.
                CurrentFirmwareUpdateState = FirmwareUpdateState.UploadingUpdateFile;
                _logger.Debug(@"Connected to " + this.Name + " Boot");

                this.HandshakeReceived += handleHandshakeReceived;
                this.VersionRequestResponseReceived += handleVersionRequestResponseReceived;
            }
        }

        public override DeviceCapabilities DeviceCapabilities
        {
            get { return DeviceCapabilities.UsbGuitarExternalCapabilities; }
        }

        public override String Name
        {
            get { return DeviceCapabilities.DeviceFirmwareName; }
        }

        /// <summary>
        /// Starts as a no-op delegate; add and remove retry with CompareExchange until no other
        /// thread has changed the field in between.
        /// </summary>
        private EventHandler<CurrentPresetEventArgs> UpdatePresetItemEventHandler = delegate { return; };
        public override event EventHandler<CurrentPresetEventArgs> UpdatePresetItem
        {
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
    }
}
