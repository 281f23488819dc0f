/*
 * Represents the Acoustic amplifier for product ID 48, which the constructor handles only as a
 * boot device for firmware updates. The device starts marked as disconnected with syncing turned
 * off. Only the PID 48 branch initialises the communication layer and reads the serial number.
 * That branch also enters firmware update mode in the upload-file state and wires the handshake
 * and version handlers. The device name comes from the capabilities' firmware name rather than a
 * fixed string.
 */
using System;
using System.Diagnostics;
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
using UsbLibrary;
using NLog;

namespace Jalvavik.Fuse.DevComms
{
	[DevicePid(48)]
	public class AcousticDevice : MustangDevice 
	{
		//The logger for this class. Note that the class name is included with log entries.
		private static Logger _logger = LogManager.GetCurrentClassLogger();

		public override String DefaultFirmwarePath
		{
			get { return GlobalStrings.DEFAULT_FIRMWARE_BASE_PATH + @"Acoustic" + Path.DirectorySeparatorChar + @"Acoustic.upd"; }
		}

		public AcousticDevice(ICommunicationLayer commLayer, short pid) : base(commLayer, pid)
		{
			// Set before the PID check so an unexpected PID leaves a disconnected device that does
			// not sync.
			OperationalMode = ConnectionState.Disconnected;
			ShouldSync = false;
			if (pid == 48)
			{
				BootHeaderSize = 512;
				_commLayer.Init(0, UsbCommunicationMode.EndpointWriter);
				SerialNumber = _commLayer.SerialNumber;
				OperationalMode = ConnectionState.MustangFamilyFirmwareUpdateMode;
				CurrentFirmwareUpdateState = FirmwareUpdateState.UploadingUpdateFile;
				// Name reads DeviceCapabilities.DeviceFirmwareName, so the log text follows the
				// Acoustic capabilities.
				_logger.Debug("Connected to " + Name + " Boot");
				this.HandshakeReceived += handleHandshakeReceived;
				this.VersionRequestResponseReceived += handleVersionRequestResponseReceived;
			}
		}
		
		private EventHandler<CurrentPresetEventArgs> _eventHandlerForPresetUpdate = delegate { };
		public override event EventHandler<CurrentPresetEventArgs> UpdatePresetItem
		{
			add
			{
				EventHandler<CurrentPresetEventArgs> currentHandler, tempHandler;
				currentHandler = this._eventHandlerForPresetUpdate;
				
				// Retries until CompareExchange confirms that no other thread changed the delegate
				// between the read and the swap.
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
				
				// Same lock-free retry as add, using Delegate.Remove; removing a handler that was
				// never added leaves the list unchanged.
				do
				{
					tempHandler = currentHandler;
					EventHandler<CurrentPresetEventArgs> newHandler = (EventHandler<CurrentPresetEventArgs>)Delegate.Remove(tempHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange(ref this._eventHandlerForPresetUpdate, newHandler, tempHandler);
				} while (currentHandler != tempHandler);
			}
		}

		public override DeviceCapabilities DeviceCapabilities
		{
			get
			{
				return DeviceCapabilities.AcousticCapabilities;
			}
		}
        /// <summary>
        /// The friendly name of the device
        /// </summary>
        public override string Name
        {
            get
            {
                return DeviceCapabilities.DeviceFirmwareName;
            }
        }
	}
}
