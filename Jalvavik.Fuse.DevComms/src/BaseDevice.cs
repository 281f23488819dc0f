/*
 * Abstract device base that moves raw byte packets between a communication layer and the rest of
 * the program, using two synchronized queues and two background threads. Packets from the layer's
 * DataReceived event go onto AmpToFuseQueue. The read thread polls that queue, switches on each
 * packet's first byte and raises one typed event per message kind. Outgoing packets enter
 * FuseToAmpQueue through QueueMessage, and the write thread sends them one at a time, pausing
 * after any packet whose flag byte asks for an acknowledgement until waitingForAck is cleared or
 * AckTimeout passes. StartProcessing must run before anything is dispatched or sent, and
 * StopProcessing ends both threads and disposes the layer.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Collections;
using System.Collections.Generic;

using NLog;

using LibUsbDotNet;

using Jalvavik.Fuse.DevComms.Messages;
using Jalvavik.Fuse.DevComms.Events;
using Jalvavik.Fuse.GeneralUtil;

using Jalvavik.Fuse.PresetLib;
using System.Globalization;

namespace Jalvavik.Fuse.DevComms
{
	

	/// <summary>
	/// Base class for a device.  Has common properties and commands of all devices.  
	/// Facade pattern applied for all common operations
	/// </summary>
	public abstract class BaseDevice : IDevice
	{
		#region Static Data Members

		/// <summary>
		/// Format for macOS volume paths. EjectGDECDrives fills it with an empty string, which
		/// yields the parent folder "/Volumes/" that it then searches.
		/// </summary>
		private const string MacMountPointFormat = "/Volumes/{0}";

		private const byte ENDPOINT_TO_WRITE = 129;

		//	
		//	HID_COMM_BUILDDATE_LEN
		//	Length of user Firmware build date
		//	
		private const byte HID_COMM_BUILDDATE_LEN = 16;

		//	
		//	HID_COMM_VERSION_INFO_LEN
		//	Length of user Firmware versioning info
		//	
		private const byte HID_COMM_VERSION_INFO_LEN = 4;

		//	
		//	HID_MAX_MODULE_PARAMS
		//	Max # params for a Module
		//	
		private const byte HID_MAX_MODULE_PARAMS = 19;

		//	
		//	HID_PRESET_LOAD_AMP_RSVD_LEN
		//	Custom Preset Load Amp Reserved
		//	
		private const byte HID_PRESET_LOAD_AMP_RSVD_LEN = 16;

		//	
		//	HID_PRESET_LOAD_AMP_MAX_PARMS
		//	Custom Preset Load Amp Max #'s of parms
		//	
		private const byte HID_PRESET_LOAD_AMP_MAX_PARMS = 32;

		//	
		//	HID_PRESET_LOAD_FX_RSVD_LEN
		//	Custom Preset Load Fx Reserved
		//	
		private const byte HID_PRESET_LOAD_FX_RSVD_LEN = 16;

		//	
		//	HID_PRESET_LOAD_FX_MAX_PARMS
		//	Custom Preset Load Fx Max #'s of parms
		//	
		private const byte HID_PRESET_LOAD_FX_MAX_PARMS = 32;

		//	
		//	HID_CMD_PRESET_INFO_NAME_LEN
		//	Size  of name in Preset INFO
		//	
		private const byte HID_CMD_PRESET_INFO_NAME_LEN = 32;

		protected const byte RETRY_LIMIT = 10;
		/// <summary>
		/// Acknowledgement wait, in milliseconds, used by the QueueMessage overloads that take no
		/// timeout and by SendFxModuleCompleteMessage.
		/// </summary>
		protected const int DEFAULT_ACK_TIMEOUT = 5000;

		/// <summary>
		/// Backing field for IsInSyncMode, which raises SyncModeChanged on every set.
		/// </summary>
		private bool isInSyncMode = false;

		protected bool _shuttingDown = false;
		/// <summary>
		/// Set once sendDeviceSynchRequest sends a request. Nothing in this class sets it back, so
		/// later requests are skipped until a derived type resets it.
		/// </summary>
		protected bool _requestedSync = false;

		protected bool _monitorMessagesProgress = false;
		/// <summary>
		/// Count of handshakes, compared with QueuedMessageNumber to report queue progress.
		/// </summary>
		protected ulong _messageHandshakeNumber = 0;

		private bool initialSyncComplete = false;

		private bool blocked = false;

		private Queue ampToFuseQueue = null;
		private Queue fuseToAmpQueue = null;
		protected byte _retryCount = 0;
		/// <summary>
		/// Bytes of the last packet taken from the outgoing queue. WriteLoop logs them in hex when
		/// the acknowledgement times out.
		/// </summary>
		protected byte[] _lastMessageSent;
		/// <summary>
		/// The parameter-adjust entry still waiting in FuseToAmpQueue, if any. QueueMessage
		/// rewrites its bytes rather than enqueueing another, and SendOutgoingMessages clears it
		/// when that entry is dequeued.
		/// </summary>
		private MessageReportCommunication lastParamAdjustMsg = null;

		private static Logger _logger = LogManager.GetCurrentClassLogger();
		protected ICommunicationLayer _commLayer;
		protected int InterfaceID = 0;
		protected short PID = 0;
		/// <summary>
		/// Static, so the firmware update state is shared by every device instance, while the
		/// change event is raised only on the instance whose setter ran.
		/// </summary>
		private static FirmwareUpdateState currentFirmwareUpdateState = FirmwareUpdateState.NotUpdatingFirmware;

		#region Thread Objects
		Thread WriteThread = null;
		Thread ProcessDeviceMessagesThread = null;
		/// <summary>
		/// Volatile loop flags, written by the thread calling StopProcessing and read by the two
		/// worker threads.
		/// </summary>
		protected volatile bool ContinueReadProcessing = true;
		protected volatile bool ContinueWriteProcessing = true;
		// When sent to the amp a timeout event will start.
		protected volatile bool waitingForAck = false;
		/// <summary>
		/// Read only while waitingForAck is true, and SendOutgoingMessages writes a fresh value
		/// whenever it sets that flag, so this starting value only fills the field.
		/// </summary>
		protected DateTime AckTimeout = DateTime.Now.AddMilliseconds(DEFAULT_ACK_TIMEOUT);
		#endregion
		#endregion

		#region Constructors
		/// <summary>
		/// Contructor, setups up input and output threads
		/// </summary>
		/// <param name="commLayer"></param>
		/// <param name="pid"></param>
		internal BaseDevice(ICommunicationLayer commLayer, short pid)
		{
			// Handlers are attached here, so packets that arrive before StartProcessing build up
			// in AmpToFuseQueue until the read thread starts. Any failure is logged and rethrown,
			// and no device is created.
			try
			{
				// Sync requests are allowed by default. DisableSyncForFirmwareUpdater turns them
				// off.
				ShouldSync = true;
				_commLayer = commLayer;
				_commLayer.DataReceived += onDataReceived;
				_commLayer.Disconnected += onCommLayerDisconnected;
				_logger.Debug("Using BaseDevice constructor.");

				PID = pid;

			}
			catch (Exception ex)
			{
				_logger.ErrorException("Exception in BaseDevice Constructor: ", ex);
				throw;
			}
		}
		#endregion

		/// <summary>
		/// Returns byte idx of the value, counting from the least significant byte; for example,
		/// 0x1234 with idx 1 gives 0x12 and with idx 0 gives 0x34. A short is promoted to int and
		/// shifted arithmetically, so a negative value gives 0xFF for idx 2 and 3.
		/// </summary>
		public static byte HIDBYTES_UNPACK(short a, byte idx)
		{
			return (byte)((a >> (8 * idx)) & 0xFF);
		}

		/// <summary>
		/// C# masks an int shift count to 5 bits, so idx 4 (a shift of 32) wraps to a shift of 0
		/// and returns the low byte instead of zero.
		/// </summary>
		public static byte HIDBYTES_UNPACK(int a, byte idx)
		{
			return (byte)((a >> (8 * idx)) & 0xFF);
		}

		/// <summary>
		/// For long, the shift count is masked to 6 bits, so only idx 0 to 7 give distinct bytes.
		/// </summary>
		public static byte HIDBYTES_UNPACK(long a, byte idx)
		{
			return (byte)((a >> (8 * idx)) & 0xFFL);
		}

		/// <summary>
		/// Runs on the communication layer's thread. It only enqueues the packet, leaving parsing
		/// and event raising to ProcessDeviceMessagesLoop.
		/// </summary>
		private void onDataReceived(object sender, DataEventArgs e)
		{
			// push into physical layer queue
			AmpToFuseQueue.Enqueue(e.Data);
		}

		private void onCommLayerDisconnected(object sender, EventArgs e)
		{
			SetDisconnectedState();
			Disconnected(this, EventArgs.Empty);
		}

		/// <summary>
		/// Setting the mode to Disconnected makes WriteLoop empty both queues on each later pass.
		/// SendConnectionChangeEvent also clears the outgoing queue at once.
		/// </summary>
		internal void SetDisconnectedState()
		{
			OperationalMode = ConnectionState.Disconnected;
			SendConnectionChangeEvent(OperationalMode);
		}

		/// <summary>
		/// <see cref="GeneralUtil.IDevice.StartProcessing()"/>
		/// </summary>
		public void StartProcessing()
		{
			//Fire off read loop continuously waiting on user action from the  with blocking action
			ContinueReadProcessing = true;

			// The layer starts before the worker threads, so early packets are held in
			// AmpToFuseQueue until the read loop begins polling.
			_commLayer.Start();

			ProcessDeviceMessagesThread = new Thread(ProcessDeviceMessagesLoop);
			ProcessDeviceMessagesThread.Name = "ProcessDeviceMessagesThread";
			ProcessDeviceMessagesThread.Start();

			//Fire off write loop to pull from output device manager neccessary messages 
			//until performed
			WriteThread = new Thread(WriteLoop);
			WriteThread.Name = "WriteThread";
			WriteThread.Start();
		}
		/// <summary>
		/// <see cref="GeneralUtil.IDevice.StopProcessing()"/>
		/// </summary>
		public void StopProcessing()
		{
			try
			{
				_logger.Debug("Entered StopProcessing");
				// The read loop is stopped first while the write loop keeps running, so the packet
				// queued on the next line can still go out before ContinueWriteProcessing is
				// cleared.
				ContinueReadProcessing = false;
				SendRequestForAckHack();

				// Each thread gets up to 2000 ms to leave its loop on its own before Thread.Abort
				// is used.
				ProcessDeviceMessagesThread.Join(2000);
				_logger.Debug("ProcessDeviceMessagesThread terminated.");
				if (ProcessDeviceMessagesThread.IsAlive)
				{
					ProcessDeviceMessagesThread.Abort();
					_logger.Debug("ProcessDeviceMessagesThread terminated with a vengeance.");
				}

				ContinueWriteProcessing = false;
				WriteThread.Join(2000);
				_logger.Debug("WriteThread terminated.");
				if (WriteThread.IsAlive)
				{
					WriteThread.Abort();
					_logger.Warn("WriteThread terminated with a vengeance.");
				}
				// The layer is disposed only after both threads have ended or been aborted, so
				// neither loop is still using it.
				_commLayer.Dispose();
				_logger.Debug("Device processing stopped.");
			}
			catch (Exception ex)
			{
				// Exceptions here are logged at debug level and swallowed, so callers never see a
				// failed stop.
				_logger.DebugException("Exception in StopProcessing: ", ex);
			}
		}

		private void SendRequestForAckHack()
		{
			//Hack to kick read thread loose
			MemoryStream ms = new MemoryStream();
			// The flag byte works out to 0xC0 | 0x02 | 0x01 | 0x04 = 0xC7. The first byte is 0,
			// and SendOutgoingMessages gives such packets a six-second acknowledgement timeout if
			// the acknowledgement flag is set.
			byte paramsByte = 0;
			paramsByte |= 3 << 6;  //Message type UDR_MSG
			paramsByte |= 1 << 1;
			paramsByte |= 1 << 0;
			paramsByte |= 1 << 2;
			ms.WriteByte(0);
			ms.WriteByte(paramsByte);
			// GetBuffer hands over the stream's whole internal array, which can be longer than the
			// two bytes written; the spare bytes are zero.
			QueueMessage(ms.GetBuffer());
		}

		public bool WaitingForAck
		{
			get { return waitingForAck; }
		}



		/// <summary>
		/// Read loop
		/// </summary>
		private void ProcessDeviceMessagesLoop()
		{
			// The invariant culture keeps number and text formatting in event handlers, which run
			// on this thread, the same whatever the machine's locale.
			var culture = CultureInfo.InvariantCulture;
			Thread.CurrentThread.CurrentCulture = culture;
			Thread.CurrentThread.CurrentUICulture = culture;

			while (ContinueReadProcessing)
			{
				// Polls the queue every millisecond instead of blocking on it.
				Thread.Sleep(1);
				if (AmpToFuseQueue.Count > 0)
				{
					// The first byte is the message type. Types with no case here are dropped
					// without notice.
					byte[] newMessage = (byte[])AmpToFuseQueue.Dequeue();

					switch (newMessage[0])
					{
						case (byte)MessageReportType.PUD_TUNER_CONTROL:
							{
								//Need to notify that we've received this message
								TunerControlReceived(this, DeviceMessageEventArgs.Create(
									new TunerControlMessage(newMessage)));
								break;
							}
						case (byte)MessageReportType.PUD_TUNER_INFO:
							{
								//Need to notify that we've received this message
								TunerInfoReceived(this, DeviceMessageEventArgs.Create(
									new TunerInfoMessage(newMessage)));
								break;
							}
						case (byte)MessageReportType.PUD_MEDIA_STATE:
							{

								MediaStateReceived(this, DeviceMessageEventArgs.Create(
									new MediaStateMessage(newMessage)));
								break;
							}
						// These three types are taken off the queue and deliberately ignored.
						case (byte)MessageReportType.PUD_LOAD_PRESET_RECEIVED:
						case (byte)MessageReportType.PUD_CUSTOM_PRESET_RECEIVED_SAVED:
						case (byte)MessageReportType.PUD_CUSTOM_PRESET_REQUEST:
							break;

						case (byte)MessageReportType.PUD_FX_RECIEVED:
							{
								FxModuleReceived(this, DeviceMessageEventArgs.Create(
									new LoadFxModuleMessage(newMessage)));

								break;
							}
						case (byte)MessageReportType.PUD_FX_RECIEVING:
							{
								FxParamAdjustReceived(this, DeviceMessageEventArgs.Create(new Messages.FxParamAdjustMessage(newMessage)));
								break;
							}

						case (byte)MessageReportType.PUD_COMMUNICATIONS_STATUS:
							{
								CommunicationStatusChanged(this, DeviceMessageEventArgs.Create(
									new CommunicationStatusMessage(newMessage)));
								break;
							}
						case (byte)MessageReportType.PUD_SYNC:
							{

								SyncStarted(this, DeviceMessageEventArgs.Create(
									new SyncMessage(newMessage)));
								break;
							}
						case (byte)MessageReportType.PUD_BAND_FILE_INFO:
							{
								BandTrackFileInfoReceived(this, DeviceMessageEventArgs.Create(
									new BandTrackFilePathMessage(newMessage)));
								break;
							}
						case (byte)MessageReportType.PUD_BAND_FILE:
							{
								BandTrackReceived(this, DeviceMessageEventArgs.Create(
									new BandTrackStructMessage(newMessage)));
								break;
							}
						case (byte)MessageReportType.PUD_PRESET_INFO:
							{
								PresetInfoReceived(this, DeviceMessageEventArgs.Create(
									new PresetInfoMessage(newMessage)));
								break;
							}
						// All three data types raise the same event, and the handler tells them
						// apart through the parsed FuseDataMessage.
						case (byte)MessageReportType.PUD_FUSE_DATA_CLEAR:
						case (byte)MessageReportType.PUD_FUSE_DATA_START:
						case (byte)MessageReportType.PUD_FUSE_DATA_TRAFFIC:

							{
								FuseDataReceived(this, DeviceMessageEventArgs.Create(
									new FuseDataMessage(newMessage)));
								break;
							}
						case (byte)MessageReportType.PUD_DRIVE_STATUS:
							{
								DriveStatusReceived(this, DeviceMessageEventArgs.Create(
									new DriveStatusMessage(newMessage)));
								break;
							}
						case (byte)MessageReportType.PUD_AMP_BACKUP:
							{
								BackupStarted(this, DeviceMessageEventArgs.Create(
									new BackupMessage(newMessage)));
								break;
							}
						case (byte)MessageReportType.PUD_HANDSHAKE:
							{
								HandshakeReceived(this, DeviceMessageEventArgs.Create(
													new HandshakeMessage(newMessage)));
								break;
							}
						case (byte)MessageReportType.PUD_PRESET_DATA:
							{
								PresetDataReceived(this, DeviceMessageEventArgs.Create(
														 new PresetDataMessage(newMessage)));
								break;
							}

						case (byte)MessageReportType.PUD_KNOBS_CHANGED:
							{
								KnobPositionReceived(this, DeviceMessageEventArgs.Create(
															new KnobPositionMessage(newMessage)));
								break;
							}
						// Here is when the amp sends its version
						case (byte)MessageReportType.PUD_VERSION_RETURN:
							{
								VersionRequestResponseReceived(this, DeviceMessageEventArgs.Create(
									new VersionRequestResponseMessage(newMessage)));
								break;
							}
						// DSP version
						case (byte)MessageReportType.PUD_FSR_VERSION:
							{
								FSRVersionReceived(this, DeviceMessageEventArgs.Create(
									new FSRVersionMessage(newMessage)));
								break;
							}
						// Operational mode
						case (byte)MessageReportType.PUD_SYSTEM_MODE:
							{
								DeviceModeReceived(this, DeviceMessageEventArgs.Create(
										new DeviceModeMessage(newMessage)));
								break;
							}
					}
				}
			}
		}

		/// <summary>
		/// Write loop
		/// </summary>
		private void WriteLoop()
		{
			var culture = CultureInfo.InvariantCulture;
			Thread.CurrentThread.CurrentCulture = culture;
			Thread.CurrentThread.CurrentUICulture = culture;

			while (ContinueWriteProcessing)
			{
				// Taken once per pass, both for the timeout check and to work out the sleep at the
				// end of the pass.
				DateTime now = DateTime.Now;
				try
				{
					if (waitingForAck)
					{
						// Only a timeout clears waitingForAck in this class; the field is
						// protected so derived types can clear it when an acknowledgement arrives.
						// The timed-out packet is not resent; the loop simply moves on to the next
						// one.
						if (AckTimeout < now)
						{
							_logger.Debug("Timed out on message: " + string.Join(" ", _lastMessageSent.Select(b => b.ToString("X")).ToArray()));
							_logger.Debug("Ack timed out.");
							waitingForAck = false;
						}
					}
					else
					{
						switch (OperationalMode)
						{
							// While disconnected, both queues are emptied on every pass, so
							// anything queued during that time is discarded.
							case ConnectionState.Disconnected:
								AmpToFuseQueue.Clear();
								FuseToAmpQueue.Clear();
								break;
							case ConnectionState.AudioHID:
								// In audio mode the queue is left alone while Blocked is set, so
								// queued messages wait until it is cleared.
								if (!Blocked)
								{
									SendOutgoingMessages();
								}
								break;
							case ConnectionState.GDecMassStorage:
							case ConnectionState.MustangFamilyFirmwareUpdateMode:
								// These modes skip the Blocked check, but SendMessageImmediate
								// still returns false while Blocked, so SendOutgoingMessages marks
								// the dequeued message failed and stops for this pass.
								SendOutgoingMessages();
								break;
							default:
								break;
						}
					}
				}
				catch (Exception e)
				{
					_logger.WarnException("Exception in WriteLoop: ", e);
					// A write failure is treated as a lost connection.
					SetDisconnectedState();
				}

				// sleep for 5 ms except for how long it took to process
				Thread.Sleep((int)Math.Max(0, 5 - (DateTime.Now - now).TotalMilliseconds));
			}

			_logger.Debug("Exited WriteLoop");
		}

		private void SendConnectionChangeEvent(ConnectionState connection)
		{
			// Subscribers learn the new state before the outgoing queue is cleared and before
			// Disconnected is raised.
			ConnectionStateChanged(this, new ConnectionStateChangedEventArgs(connection));

			if (connection == ConnectionState.Disconnected)
			{
				//In a disconnect mode do not need to wait for an ACK
				FuseToAmpQueue.Clear();
				Disconnected(this, EventArgs.Empty);
			}
		}

		public void DisableSyncForFirmwareUpdater()
		{
			ShouldSync = false;
		}

		protected void sendDeviceSynchRequest()
		{
			//This assumes literally all presets should be sycned.
			sendDeviceSynchRequest(false);
		}

		/// <summary>
		/// Runs at most once while _requestedSync stays set, and only if ShouldSync is true.
		/// IsInSyncMode is set before sending, so SyncModeChanged fires even if the send then
		/// fails.
		/// </summary>
		private void sendDeviceSynchRequest(bool currentPresetOnly)
		{
			if (!_requestedSync && ShouldSync)
			{
				_logger.Debug("Requesting sync.");
				_requestedSync = true;
				IsInSyncMode = true;
				// With an initial capacity of 64, GetBuffer returns a 64-byte array: the two
				// written bytes followed by zeros.
				using (MemoryStream ms = new MemoryStream(64))
				{
					//Send the SYNC packet 
					/*
					 * BYTE 1: 	The SYNC message type
					 * BYTE 2: 	Peripheral Settings Parameter in bit 2,  
					 * 			1 to sync only current preset
					 * 			0 to sync all preset info
					 */
					ms.WriteByte((byte)MessageReportType.PUD_SYNC);
					byte paramsByte = 0;
					// For a full sync the flag byte is 0xC0 | 0x01 = 0xC1; with the current-preset
					// bit it becomes 0xC5.
					paramsByte |= 3 << 6; // Message Type  UDR_MSG
					paramsByte |= 1 << 0; // It's a Sync Message

					if (currentPresetOnly)
					{
						paramsByte |= 1 << 2; // Sync only current preset
						ms.WriteByte(paramsByte);
						QueueMessage(ms.GetBuffer());
						
					}
					else
					{
						ms.WriteByte(paramsByte);
						//Do not queue as we want this to be the first message sent
						try
						{
							// Going around the queue means this packet never sets waitingForAck.
							// The bool result is ignored, and exceptions are only logged, so a
							// failed request still leaves _requestedSync set.
							SendMessageImmediate(ms.GetBuffer());
						}
						catch (Exception ex)
						{
							_logger.DebugException("Exception sending sync request: ", ex);
						}
					}
				}
			}
		}
		/// <summary>
		/// Every event is given an empty delegate, so raising it never needs a null check and never
		/// fails for lack of subscribers.
		/// </summary>
		public event EventHandler<DeviceMessageEventArgs<TunerControlMessage>> TunerControlReceived = delegate {};
		public event EventHandler<DeviceMessageEventArgs<TunerInfoMessage>> TunerInfoReceived = delegate {};
		public event EventHandler<DeviceMessageEventArgs<MediaStateMessage>> MediaStateReceived = delegate {};
		public event EventHandler<DeviceMessageEventArgs<LoadFxModuleMessage>> FxModuleReceived = delegate {};
		public event EventHandler<DeviceMessageEventArgs<CommunicationStatusMessage>> CommunicationStatusChanged = delegate {};
		public event EventHandler<DeviceMessageEventArgs<SyncMessage>> SyncStarted = delegate {};
		public event EventHandler<DeviceMessageEventArgs<BandTrackFilePathMessage>> BandTrackFileInfoReceived = delegate {};
		public event EventHandler<DeviceMessageEventArgs<BandTrackStructMessage>> BandTrackReceived = delegate {};
		public event EventHandler<DeviceMessageEventArgs<PresetInfoMessage>> PresetInfoReceived = delegate {};
		public event EventHandler<DeviceMessageEventArgs<FuseDataMessage>> FuseDataReceived = delegate {};
		public event EventHandler<DeviceMessageEventArgs<DriveStatusMessage>> DriveStatusReceived = delegate {};
		public event EventHandler<DeviceMessageEventArgs<BackupMessage>> BackupStarted = delegate {};
		public event EventHandler<DeviceMessageEventArgs<KnobPositionMessage>> KnobPositionReceived = delegate { }; // this is when one of the 2 main knobs got changed
		public event EventHandler<DeviceMessageEventArgs<HandshakeMessage>> HandshakeReceived = delegate {};
		public event EventHandler<DeviceMessageEventArgs<PresetDataMessage>> PresetDataReceived = delegate {};
		public event EventHandler<DeviceMessageEventArgs<PresetDataMessage>> PresetNameReceived = delegate {};
		public event EventHandler<DeviceMessageEventArgs<VersionRequestResponseMessage>> VersionRequestResponseReceived= delegate {};
		public event EventHandler<DeviceMessageEventArgs<FSRVersionMessage>> FSRVersionReceived = delegate {};
		public event EventHandler<DeviceMessageEventArgs<DeviceModeMessage>> DeviceModeReceived = delegate {};
		public event EventHandler<DeviceMessageEventArgs<FxParamAdjustMessage>> FxParamAdjustReceived= delegate {};
		public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged = delegate { };
		public event EventHandler SyncModeChanged = delegate { };
		public event EventHandler FirmwareUpdateStateChanged = delegate { };
		public event EventHandler Disconnected = delegate { };
		public event EventHandler GoingToMassStorage = delegate { };
		public event EventHandler MessageQueueProgressChanged = delegate { };

		// Device interface property
		public object Id
		{
			// Every instance returns the same boxed value 1.
			get { return 1; }
		}


		#region Concrete Properties and Methods
		public bool IsInSyncMode
		{
			get
			{
				return isInSyncMode;
			}
			set
			{
				isInSyncMode = value;
				SyncModeChanged(this, new EventArgs());
			}
		}

		public bool ShouldSync { get; set; }
		#endregion

		public bool MonitorMessagesProgress
		{
			get
			{
				return _monitorMessagesProgress;
			}
			set
			{
				// Counters are reset only when the value actually changes, whether monitoring is
				// being turned on or off.
				if (_monitorMessagesProgress != value)
				{
					_monitorMessagesProgress = value;
					ToggleMessageProgressMonitoring();
				}
			}
		}

		public ulong QueuedMessageNumber
		{
			get;
			set;
		}

		public ulong MessageHandshakeNumber
		{
			get
			{
				return _messageHandshakeNumber;
			}
			set
			{
				// Progress is raised only when the count changes and QueuedMessageNumber is not
				// zero, which also avoids dividing by zero. The sender argument carries the ratio
				// as a decimal instead of the device; for example, 3 handshakes out of 12 queued
				// messages sends 0.25.
				if (_messageHandshakeNumber != value)
				{
					_messageHandshakeNumber = value;

					if (QueuedMessageNumber != 0)
					{
						MessageQueueProgressChanged((decimal)value / QueuedMessageNumber, EventArgs.Empty);
					}
				}
			}
		}

		private void ToggleMessageProgressMonitoring()
		{
			// The queued count is zeroed first, so the handshake reset on the next line finds it
			// zero and raises no progress event.
			QueuedMessageNumber = 0;
			MessageHandshakeNumber = 0;
		}

		public bool InitialSyncComplete
		{
			get
			{
				return initialSyncComplete;
			}
			set
			{
				initialSyncComplete = value;
			}
		}

		public FirmwareUpdateState CurrentFirmwareUpdateState
		{
			get
			{
				return currentFirmwareUpdateState;
			}
			set
			{
				// Logging this here instead of everywhere else it's used
				_logger.Debug("Firmware update state changing from {0} to {1}", currentFirmwareUpdateState, value);
				currentFirmwareUpdateState = value;
				FirmwareUpdateStateChanged(this, new EventArgs());
			}
		}

		#region IDevice Members

		public string SerialNumber
		{
			get;
			set;
		}

		public bool Blocked
		{
			get
			{
				return blocked;
			}
			set
			{
				// WriteLoop and SendMessageImmediate read this flag on every send, so setting it
				// holds back outgoing traffic without emptying the queue.
				blocked = value;
				_logger.Debug("Blocked set to " + blocked);
			}
		}

		public abstract string Name
		{
			get;
		}

		public Queue AmpToFuseQueue
		{
			//Accessed from write thread in BaseDevice and the read thread in HIDev
			get
			{
				// Created lazily as a synchronized wrapper, because the communication layer's
				// thread enqueues while the read thread dequeues.
				if (ampToFuseQueue == null)
				{
					ampToFuseQueue = Queue.Synchronized(new Queue());
				}
				return ampToFuseQueue;
			}
			// Both threads use whatever queue is assigned here, so a replacement needs to be
			// synchronized in the same way.
			set { ampToFuseQueue = value; }
		}

		public Queue FuseToAmpQueue
		{
			get
			{
				if (fuseToAmpQueue == null)
				{
					// Synchronized because callers enqueue from any thread while the write thread
					// dequeues and Count is polled.
					fuseToAmpQueue = Queue.Synchronized(new Queue());
				}
				return fuseToAmpQueue;
			}
			set { fuseToAmpQueue = value; }
		}

		public ConnectionState OperationalMode
		{
			get;
			set;
		}

		public ushort BootHeaderSize
		{
			get;
			set;
		}

		#endregion

		#region Write many types of packets
		public abstract string DefaultFirmwarePath
		{
			get;
		}

		public abstract string FirmwareVersion
		{
			get;
		}

		public abstract Version FirmwareVersionDetail
		{
			get;
		}

		public abstract DeviceCapabilities DeviceCapabilities
		{
			get;
		}

		public abstract event EventHandler<DeviceMessageEventArgs<PresetDataFxLoopMessage>> FxLoopBypassReceived;
		public abstract event EventHandler<DeviceMessageEventArgs<PresetDataFxModuleMessage>> PresetFxModuleReceived;

		public abstract event EventHandler<DeviceMessageEventArgs<PresetAmpModuleMessage>> PresetAmpReceived;
		public abstract event EventHandler<DeviceMessageEventArgs<PresetDataExpressionPedal>> PresetExpressionReceived;
		public abstract event EventHandler<DeviceMessageEventArgs<PresetDataUsbGainMessage>> UsbGainReceived;
		public abstract event EventHandler<DeviceMessageEventArgs<KnobListItemReceivedMessage>> KnobListItemReceived;

		public abstract event EventHandler<PresetListItemEventArgs> PresetListItemArrived;
		public abstract event EventHandler<CurrentPresetEventArgs> CurrentPresetArrived;
		public abstract event EventHandler<LoadPresetEventArgs> LoadPresetReceived;
		public abstract event EventHandler<PresetDataEventArgs> SystemSettingsReceived;
		public abstract event EventHandler<PresetDataEventArgs> AmpSaveReceived;
		public abstract event EventHandler<CurrentPresetEventArgs> UpdatePresetItem;
		public abstract event EventHandler<EffectPresetInfoEventArgs> UpdateFXPresetItem;
		public abstract event EventHandler NeedFirmwareUpdate;
		public abstract event EventHandler FirmwareUpdateCompleted;
		public abstract event EventHandler FirmwareUpdateFailed;

		public abstract void SendFxModule(FXModule fxModule, bool sendCompletedMessage);
		public abstract void SendFxModule(FXModule fxModule, ControlID knobType, ushort Position, bool sendCompleteMessage);
		public abstract void SendAmpModule(FXModule ampModule, bool sendCompletedMessage);
		public abstract void SavePresetToAmp(Preset preset, string presetName, byte presetNum);
		public abstract void SaveFxPresetToAmp(List<FXModule> fxModules, int presetNum, string presetName);
		public abstract void SaveFxPresetToAmp(List<FXModule> fxModules, int presetNum, string presetName, ExpressionPedalModule exModule, byte UsbGain);
		public abstract void SendFuseData(FUSEModule fuseModule, ushort presetNum);
		public abstract void SendBandTrack(BandModule bandModule);
		public abstract void SendPreset(Preset preset);

		/// <summary>
		/// Sends preset to amp
		/// </summary>
		/// <param name="preset">The preset to send.</param>
		/// <param name="reason">The reason for the preset update - SaveToAmp, CurrentPreset, 
		/// CurrentPresetNameChange, FileSave.</param>
		/// <param name="isCurrent">True if we're sending the currently loaded preset.</param>
		/// <param name="nameOnly">True to only send the updated name (always FALSE on Floor).</param>
		/// <param name="includeFuseData">True to include FUSE data if present and on Floor.</param>
		/// <param name="ackTimeout">The timeout for this update (LAPCAB on Mustang I).</param>
		public abstract void SendPreset(Preset preset, ModuleDbType reason, bool isCurrent, bool nameOnly, bool includeFuseData, int ackTimeout);
		
		/// <summary>
		/// <see cref="GeneralUtil.IDevice.SendRestore()"/>
		/// </summary>
		public abstract void SendRestore(string restorePath);
		public abstract void sendSynchRequest();

		public abstract void SendExpressionPedalMessage(ExpressionPedalModule module, ushort volHeel, ushort volToe, bool sendCompleteMessage);

		#endregion

		public abstract void SetFirmwareProcessBeginningState();
		public abstract void LoadPreset(int AmpSlot);

		/// <summary>
		/// Send messages in the outgoing queue.
		/// </summary>
		private void SendOutgoingMessages()
		{
			// Stops at the first packet that needs an acknowledgement, when the queue is empty, or
			// when shutdown begins. The remaining packets are picked up by a later WriteLoop pass
			// once waitingForAck is cleared.
			while (!waitingForAck && FuseToAmpQueue.Count > 0 && ContinueWriteProcessing)
			{
				try
				{
					object message = FuseToAmpQueue.Dequeue();
					// Every enqueue in this class wraps packets in MessageReportCommunication, so
					// this cast holds for them; any other object ends in the catch below and the
					// disconnected state.
					MessageReportCommunication messageReport = (MessageReportCommunication)message;
					// Once the pending parameter-adjust entry leaves the queue, the reference is
					// cleared so later adjustments enqueue a new entry instead of rewriting bytes
					// already sent.
					if (ReferenceEquals(messageReport, lastParamAdjustMsg))
						lastParamAdjustMsg = null;
					byte[] messageBytes = messageReport.CommunicationMessage;
					_lastMessageSent = messageReport.CommunicationMessage;
					// Byte 1 is the flag byte. If it has the acknowledgement bit set, this packet
					// blocks further sends until it is acknowledged or times out.
					if ((messageReport.CommunicationMessage[1] & HIDConstants.HID_FLAG_DOACK) > 0)
					{
						waitingForAck = true;
						if (messageReport.CommunicationMessage[0] == 0)
						{
							//Early handshake message (not expected in amp)
							AckTimeout = DateTime.Now.AddSeconds(6);
						}
						else
							AckTimeout = DateTime.Now.AddMilliseconds(messageReport.AckTimeOut);
					}
					else
						messageReport.Status = MessageStatus.MessageSentOk;
					if (!SendMessageImmediate(messageBytes))
					{
						// The failed packet is not put back. If it had asked for an
						// acknowledgement, waitingForAck stays set until its timeout passes.
						messageReport.Status = MessageStatus.MessageSendFailed;
						_logger.Debug("Sending message failed.");
						break;
					}
				}
				catch (Exception ex)
				{
					_logger.WarnException("Exception in SendOutgoingMessages.", ex);
					SetDisconnectedState();
					break; //A write failed, no use to continue until we know what happens.
				}

				// Sends are spaced 1 ms apart, or 10 ms only when in firmware-update mode and
				// DeviceCapabilities reports the floor model.
				if (OperationalMode != ConnectionState.MustangFamilyFirmwareUpdateMode
					|| !DeviceCapabilities.IsMustangFloor)
				{
					Thread.Sleep(1);
				}
				else
				{
					Thread.Sleep(10);
				}
			}
		}

		protected bool SendMessageImmediate(DeviceMessage message)
		{
			return SendMessageImmediate(message.RawBytes);
		}

		protected bool SendMessageImmediate(byte[] message)
		{
			// While Blocked, nothing reaches the layer and callers get false, whether the send
			// came from the queue or was immediate.
			if (Blocked)
				return false;

			if (message[0] == (byte)MessageReportType.PUD_FSR_LOADED)
			{
				//This triggers the amps boot routine that changes backgrounds so moving on too fast may cause
				//two different colors flash. This is a temp fix for Suprb-3005
				Thread.Sleep(1);
			}

			// Returns the layer's own success flag; exceptions from the layer propagate to the
			// caller.
			return _commLayer.SendData(message);

		}

		public void QueueMessage(DeviceMessage message)
		{
			QueueMessage(message.RawBytes);
		}

		public void QueueMessage(DeviceMessage message, int timeoutInMilliseconds)
		{
			QueueMessage(message.RawBytes, timeoutInMilliseconds);
		}

		public void QueueMessage(byte[] message, int timeOut)
		{
			// Parameter adjustments are merged so that at most one waits in the queue. For
			// example, three adjustments queued before the write thread runs leave one entry
			// carrying the third one's bytes, at the first one's position and with the first one's
			// timeout.
			if (message[0] == (byte)MessageReportType.PUD_PARM_ADJ)
			{
				if (lastParamAdjustMsg == null)
				{
					lastParamAdjustMsg = new MessageReportCommunication { CommunicationMessage = message, AckTimeOut = timeOut };
					FuseToAmpQueue.Enqueue(lastParamAdjustMsg);
					if (MonitorMessagesProgress)
					{
						// The progress count rises only when a new entry is added, not when a
						// pending one is overwritten.
						QueuedMessageNumber++;
					}
				}
				else
				{
					lastParamAdjustMsg.CommunicationMessage = message;
				}
			}
			else
			{
				MessageReportCommunication newMessage = new MessageReportCommunication { CommunicationMessage = message, AckTimeOut = timeOut };
				FuseToAmpQueue.Enqueue(newMessage);
				if (MonitorMessagesProgress)
				{
					QueuedMessageNumber++;
				}
			}
		}

		public void SendFxModuleCompleteMessage(ModuleDbType fxType)
		{
			SendFxModuleCompleteMessage(fxType, DEFAULT_ACK_TIMEOUT);
		}

		public void SendFxModuleCompleteMessage(ModuleDbType fxType, int ackTimeout)
		{
			// Queued like any other message, so it is sent after everything already waiting in
			// FuseToAmpQueue.
			QueueMessage(new LoadFxCompleteMessage(fxType), ackTimeout);
		}

		public void QueueMessage(byte[] message)
		{
			QueueMessage(message, DEFAULT_ACK_TIMEOUT);
		}

		public int FuseToAmpQueueLength()
		{
			return FuseToAmpQueue.Count;
		}

		public void SetOperationalMode(HIDSystemTypeID typeID)
		{
			_logger.Debug("Changing device HID/Mass storage mode");
			MessageReportCommunication message = new MessageReportCommunication();

			byte paramsByte = 0;
			// The flag byte works out to 0x01 | 0x40 | 0x80 = 0xC1.
			paramsByte |= 1;
			paramsByte |= 1 << 6;  //Message type UDR_MSG
			paramsByte |= 1 << 7;   //ACK

			byte hidSystemTypeBitValue;
			hidSystemTypeBitValue = (byte)typeID;

			MemoryStream ms = new MemoryStream();
			ms.WriteByte((byte)MessageReportType.PUD_SYSTEM_MODE);
			ms.WriteByte(paramsByte);
			ms.WriteByte(hidSystemTypeBitValue);
			// GetBuffer returns the stream's internal array, which can be longer than the three
			// bytes written; the spare bytes are zero.
			byte[] buff = ms.GetBuffer();

			message.CommunicationMessage = buff;
			try
			{
				//if gdecdrive is found and moving to hid, stop msc driver
				if (Environment.OSVersion.ToString().Contains("Unix") && typeID == HIDSystemTypeID.HID_SYSTEM_TYPE_USB_AUDIO)
				{
					_logger.Debug(Environment.OSVersion);

					//Catch issue related to swapping applications without quitting Fuse
					EjectGDECDrives();
				}

				if (typeID == HIDSystemTypeID.HID_SYSTEM_TYPE_USB_AUDIO)
				{
					_logger.Debug("Switching to HID mode.");
				}
				// Sent straight to the layer instead of through the queue, so it neither waits
				// behind queued packets nor sets waitingForAck.
				if (!SendMessageImmediate(message.CommunicationMessage))
				{
					_logger.Error("Could not send message to change operational mode.");
					//Connection remains open && operational mode is unchanged in an error
				}
				// GoingToMassStorage is raised whenever mass storage was requested, even if the
				// send above returned false.
				if (typeID == HIDSystemTypeID.HID_SYSTEM_TYPE_MASS_STORAGE)
				{
					GoingToMassStorage(this, EventArgs.Empty);
					_logger.Debug("Going to mass storage");
				}
				//If Mass storage chosen, next mode should be changed
				//in the device manager read or PC notfication event
			}
			catch (Exception ex)
			{
				_logger.WarnException("Exception in SetOperationalMode.", ex);
				// An exception while switching modes is treated as a lost connection.
				SetDisconnectedState();
			}
		}

		public void EjectGDECDrives()
		{
			DirectoryInfo volumeDirectoryInfo = new DirectoryInfo(string.Format(MacMountPointFormat, string.Empty));
			// Passes repeat until no matching folder is left under "/Volumes/", so this returns
			// only after every such volume has gone.
			while (volumeDirectoryInfo.GetDirectories("G-DEC*").Count() > 0)
			{
				foreach (DirectoryInfo directoryInfo in volumeDirectoryInfo.GetDirectories("G-DEC*"))
				{
                    Process process = new Process();
                    process.StartInfo.FileName = "/usr/sbin/diskutil";
                    // Backslashes are doubled and double quotes escaped before the path is wrapped
                    // in quotes, so names with spaces reach diskutil as one argument.
                    process.StartInfo.Arguments = "eject \"" + directoryInfo.FullName.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""; 
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.UseShellExecute = false;
                    process.Start();

                    StreamReader reader = process.StandardOutput;
                    // Output is read to the end before waiting for exit, so the child process
                    // cannot stall on a full output pipe.
                    string output = reader.ReadToEnd();

                    while (!process.HasExited)
                    {
                        Thread.Sleep(1);
                    }

                    _logger.Debug("Eject exit Code: " + process.ExitCode);
                    _logger.Debug(output);
                    process.Dispose();
				}
			}
		}

		public void Reboot()
		{
			MemoryStream ms = new MemoryStream();
			ms.WriteByte((byte)MessageReportType.PUD_REBOOT);
			ms.WriteByte(0xC1);
			// SetLength pads the packet with zeros to exactly 64 bytes, and ToArray copies just
			// those 64.
			ms.SetLength(64);
			// Enqueued directly, bypassing QueueMessage, so the message is not counted toward
			// progress and its AckTimeOut keeps the default.
			FuseToAmpQueue.Enqueue(new MessageReportCommunication() { CommunicationMessage = ms.ToArray() });
		}

		public string GetMountPoint(string volumeName)
		{
			string mountPoint = null;
			// Blocks the calling thread until a ready removable drive with exactly this label
			// appears, checking every 500 ms with no upper limit.
			while (mountPoint == null)
			{
				foreach (DriveInfo drive in DriveInfo.GetDrives())
				{
					if (drive.DriveType == DriveType.Removable && drive.IsReady && drive.VolumeLabel == volumeName)
					{
						mountPoint = drive.RootDirectory.FullName;
						break;
					}
				}
				// The sleep also runs after a match is found, so even a drive that is already
				// present costs one 500 ms wait.
				Thread.Sleep(500);
			}
			return mountPoint;
		}

		public string GetStorageLocation(FileLocations fileLocations)
		{
			string mountPoint;
			// The first switch picks one of two volume labels; unknown values throw here, before
			// any waiting for a drive.
			switch (fileLocations)
			{
				case FileLocations.User:
				case FileLocations.Phrase:
				case FileLocations.Midi:
				case FileLocations.Firmware:
					mountPoint = GetMountPoint("G-DEC");
					break;
				case FileLocations.UserSD:
				case FileLocations.PhraseSD:
				case FileLocations.MidiSD:
				case FileLocations.Presets:
					mountPoint = GetMountPoint("G-DEC SD");
					break;
				default:
					throw new ArgumentException("An unexpected file location was provided.");
			}

			string targetFolder = null;
			// The second switch adds a subfolder. Firmware has no case here, so it resolves to the
			// volume root; for example, PhraseSD resolves to the second volume's mount point plus
			// "Phrase".
			switch (fileLocations)
			{
				case FileLocations.User:
				case FileLocations.UserSD:
					targetFolder = "Audio";
					break;
				case FileLocations.Phrase:
				case FileLocations.PhraseSD:
					targetFolder = "Phrase";
					break;
				case FileLocations.Midi:
				case FileLocations.MidiSD:
					targetFolder = "Midi";
					break;
				case FileLocations.Presets:
					targetFolder = "Presets";
					break;
			}
			if (targetFolder != null)
				return Path.Combine(mountPoint, targetFolder);
			return mountPoint;
		}
	}
}
