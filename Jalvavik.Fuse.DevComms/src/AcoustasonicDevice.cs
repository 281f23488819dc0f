/*
 * Represents the Acoustasonic amplifier on top of the shared MustangDevice behaviour, and is
 * picked by its DevicePid attributes for product IDs 0xC and 0xD. The constructor chooses the mode
 * from the PID. With 0xC it runs as a normal AudioHID amp with handshake, preset and version
 * handlers. With 0xD it runs in boot mode for firmware updates and handles only the handshake. In
 * both cases the communication layer is initialised before the serial number is read from it. The
 * UpdatePresetItem event keeps its subscribers in a private delegate field that is updated without
 * locks.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UsbLibrary;
using NLog;
using System.Threading;
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.DevComms.Messages;
using Jalvavik.Fuse.DevComms.Events;
using Jalvavik.Fuse.DevComms.CommunicationLayer;
using Jalvavik.Fuse.SoldaTor;
using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.DevComms
{
	[DevicePid(0xD)]
	[DevicePid(0xC)]
	public class AcoustasonicDevice : MustangDevice 
	{
		//The logger for this class. Note that the class name is included with log entries.
		private static Logger _logger = LogManager.GetCurrentClassLogger();
		
		public override String DefaultFirmwarePath
		{
			get { return GlobalStrings.DEFAULT_FIRMWARE_BASE_PATH + @"Acoustasonic" + Path.DirectorySeparatorChar + @"Acoustasonic.upd"; }
		}
				
		/// <summary>
		/// Starts as an empty delegate so it can be invoked without a null check even when nothing
		/// has subscribed.
		/// </summary>
		private EventHandler<CurrentPresetEventArgs> _eventHandlerForPresetUpdate = delegate
		{ };
		
		public override event EventHandler<CurrentPresetEventArgs> UpdatePresetItem
		{
			add
			{
				EventHandler<CurrentPresetEventArgs> currentHandler, tempHandler;
				currentHandler = this._eventHandlerForPresetUpdate;
				
				// Compare-and-swap loop: if another thread replaced the delegate between the read
				// and the swap, CompareExchange returns that newer value and the combine is
				// retried on it, so no subscription is lost.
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

		public AcoustasonicDevice(ICommunicationLayer commLayer, short pid) : base(commLayer, pid)
		{
			// Any PID other than 0xC or 0xD leaves the mode and handlers as the base constructor
			// set them.
			if (pid == 0xC)
			{
				OperationalMode = ConnectionState.AudioHID;
				_logger.Debug("Connected to Acoustasonic in AudioHID mode");
				this.HandshakeReceived += handleHandshakeReceived;
				this.PresetDataReceived += handlePresetDataReceived;
				this.VersionRequestResponseReceived += handleVersionRequestResponseReceived;
				_commLayer.Init(0, UsbCommunicationMode.EndpointWriter);
				SerialNumber = _commLayer.SerialNumber;
			}
			else if (pid == 0xD)
			{
				_commLayer.Init(0, UsbCommunicationMode.EndpointWriter);
				SerialNumber = _commLayer.SerialNumber;
				OperationalMode = ConnectionState.MustangFamilyFirmwareUpdateMode;
				_logger.Debug("Connected to Acoustasonic Boot");
				this.HandshakeReceived += handleHandshakeReceived;
			}
		}

		public override DeviceCapabilities DeviceCapabilities 
		{
			get 
			{
				return DeviceCapabilities.AcoustasonicCapabilities;
			}
		}
        /// <summary>
        /// The friendly name of the device
        /// </summary>
        public override string Name
        {
            get
            {
                return "Acoustasonic";
            }
        }
	}
}
