using System;
using System.Diagnostics;
using System.Threading;
using Jalvavik.Fuse.DevComms.Events;
using LibUsbDotNet;
using LibUsbDotNet.Main;
using NLog;
using System.Globalization;
using LibUsbDotNet.MonoLibUsb;

namespace Jalvavik.Fuse.DevComms.CommunicationLayer
{
    /// <summary>
    /// Talks to the device through LibUsbDotNet. A background thread reads 64-byte reports from IN
    /// endpoint 1 and raises DataReceived. Writes go either to OUT endpoint 1 or through a class
    /// control transfer, as chosen in Init.
    /// </summary>
    class LibUsbDotNetCommLayer : ICommunicationLayer
    {
        // Keeps track of the current serial number.  This helps us restablish our connections
        //    after a power cycle.
        public string SerialNumber { get; set; }

        private static NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
        LibUsbDotNet.UsbDevice _device;
        int _interfaceId;
        /// <summary>
        /// Control transfer is the write path until Init sets the mode.
        /// </summary>
        private UsbCommunicationMode _writerMode = UsbCommunicationMode.ControlTransfer;

        //What data do we send for control messages
        UsbSetupPacket _setupPacket;
        //What end points do we read and write on
        UsbEndpointReader _usbReader;
        UsbEndpointWriter _usbWriter;

        //Used to stop the read thread processing.
        protected volatile bool ContinueReadProcessing = true;

        //We want our event handler to run off of this thread.
        Thread ReadThread;

        public LibUsbDotNetCommLayer(UsbDevice device)
        {
            _device = device;
            // This subscribes to the library-wide error event, so a USB error reported by
            // LibUsbDotNet tears this layer down. Dispose removes the handler again.
            UsbGlobals.UsbErrorEvent += new EventHandler<UsbError>(UsbGlobals_UsbErrorEvent);
        }


        /// <summary>
        /// Under the MonoLibUsb backend, configuration 1 is selected and the interface claimed
        /// before any endpoint is opened. If either step fails, Disconnected is raised and no read
        /// thread is started. Other backends skip this step.
        /// </summary>
        public void Init(int interfaceId, UsbCommunicationMode writerMode)
        {
            _interfaceId = interfaceId;
            _writerMode = writerMode;

            var usbDevice = _device as MonoUsbDevice;
            if (usbDevice != null)
            {
                if (_device.SetConfiguration(1))
                {
                    if (usbDevice.ClaimInterface(interfaceId))
                    {
                        _logger.Debug("**_______**____________**Connected to interface {0:X}", interfaceId);
                    }
                    else
                    {
                        Disconnect();
                        _logger.Debug("ClaimInterface {0:X} failed.", interfaceId);
                        return;
                    }
                }
                else
                {
                    Disconnect();
                    _logger.Debug("Failed to SetConfiguration.");
                    return;
                }
            }

            // Every control write reuses this one class request, with value and index 0 and a
            // length of 64.
            _setupPacket = new UsbSetupPacket(UsbRequestType.TypeClass, DeviceRequestType.Control, 0, 0, 64);
            _usbReader = _device.OpenEndpointReader(ReadEndpointID.Ep01);

            switch (_writerMode)
            {
                case UsbCommunicationMode.EndpointWriter:
                    _usbWriter = _device.OpenEndpointWriter(WriteEndpointID.Ep01);
                    break;
                // Control mode opens no writer, so _usbWriter stays null and only
                // WriteToControlTransfer can be used.
                case UsbCommunicationMode.ControlTransfer:
                    break;
            }

            //Start a read thread.
            ContinueReadProcessing = true;
            // The flag is set again before the thread starts, because an earlier Disconnect or
            // Stop may have left it false and the loop would exit at once.
            ReadThread = new Thread(ReadLoop);
            ReadThread.Start();
        }

        /// <summary>
        /// Returns false without sending if _writerMode is neither known mode.
        /// </summary>
        public bool SendData(byte[] data)
        {
            bool success = false;
            switch (_writerMode)
            {
                case UsbCommunicationMode.EndpointWriter:
                    success = WriteToEndpoint(data);
                    break;
                case UsbCommunicationMode.ControlTransfer:
                    success = WriteToControlTransfer(data);
                    break;
            }

            return success;
        }

        private bool WriteToControlTransfer(byte[] data)
        {
            int bytesSent = 0;
            try
            {
                // The length is fixed at 64, so data is expected to hold a full 64-byte report. An
                // exception disconnects the layer; a plain false return does not.
                return _device.ControlTransfer(ref _setupPacket, data, 64, out bytesSent);
            }
            catch (Exception e)
            {
                _logger.ErrorException("Error doing ControlTransfer", e);
                Disconnect();
                return false;
            }
        }

        private bool WriteToEndpoint(byte[] data)
        {
            int bytesSent = 0;
            try
            {
                // Sends the first 64 bytes of data with a 20 ms timeout, so data must be at least
                // 64 bytes long. An error code is only logged, while an exception also
                // disconnects.
                ErrorCode ec = _usbWriter.Transfer(data, 0, 64, 20, out bytesSent);
                if (ec == ErrorCode.None)
                    return true;
                _logger.Warn("Unable to send message to device: " + ec.ToString());
                return false;
            }
            catch (Exception ex)
            {
                _logger.ErrorException("Error doing UsbEndpointWriter.Transfer", ex);
                Disconnect();
                return false;
            }
        }

        /// <summary>
        /// Occurs when data has been received from the device. 
        /// </summary>
        public event EventHandler<DataEventArgs> DataReceived = delegate { };

        /// <summary>
        /// Occurs when the device has been disconnected. 
        /// </summary>
        public event EventHandler Disconnected = delegate { };

        /// <summary>
        /// The handler does not check which device raised the error, so any reported USB error
        /// disconnects this layer.
        /// </summary>
        void UsbGlobals_UsbErrorEvent(object o, UsbError e)
        {
            _logger.Error("UsbError event: " + e.ToString());
            Disconnect();
        }

        /// <summary>
        /// Runs on ReadThread until ContinueReadProcessing is cleared. Each report gets a fresh
        /// 64-byte buffer and is passed to DataReceived on this thread, so subscribers block
        /// further reads while they run. bytesRead is not used, so a short read still yields 64
        /// bytes padded with zeros.
        /// </summary>
        void ReadLoop()
        {
            //Culture is broken on usb thread
            CultureInfo culture = CultureInfo.InvariantCulture;
            // The invariant culture keeps number and text formatting in DataReceived handlers
            // independent of the machine's locale.
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;


            while (ContinueReadProcessing)
            {
                try
                {
                    var data = new byte[64];
                    int bytesRead = 0;
                    // Timeouts only loop again. Any other error code, or an exception, calls
                    // Disconnect, which also ends the loop.
                    ErrorCode ec = _usbReader.Read(data, -1, out bytesRead);
                    if (ec == ErrorCode.None)
                    {
                        DataReceived(this, new DataEventArgs(data));
                    }
                    //We get time out on every read, ignore these.
                    else if (ec != ErrorCode.IoTimedOut && ec != ErrorCode.SemTimedout)
                    {
                        _logger.Debug("Read error: " + ec.ToString());
                        Disconnect();
                    }
                }
                catch (Exception ex)
                {
                    _logger.WarnException("ReadLoop Received an exception: ", ex);
                    Disconnect();
                }
                // Yields the rest of the time slice so a read that returns at once does not starve
                // other threads.
                Thread.Sleep(0);
            }
            _logger.Debug("Exited ReadLoop");
        }


        /// <summary>
        /// Stop listening to the device for reports.
        /// </summary>
        public void Stop()
        {
            // This only clears the flag; the thread leaves once its current Read returns.
            ContinueReadProcessing = false;
        }

        /// <summary>
        /// Start listening to the device for reports.
        /// </summary>
        public void Start()
        {
        }

        /// <summary>
        /// Make sure that we're still connected to the device by probing it with a GetConfiguration call.
        /// Note:  I put this here so I could do a health check, but I couldn't get it to work with USB triggered disconnects.
        /// Leaving the code here in the hopes that someone finds a decent way to directly detect that the device has been removed.
        ///  (I tried a couple of ways and it didn't do it.)
        /// </summary>
        private  bool CheckConnectivity()
        {
            // Returns true only when the device is open and GetConfiguration succeeds. A null or
            // closed device, a failed call or an exception all give false.
            try
            {
                _logger.Debug("Starting CheckConnectivity.");
                byte config = 0;
                //Starting to wish I had a good way to check the device but we're going to have to do this for now
                if (_device != null && _device.IsOpen)
                {
                    _logger.Debug("We have an open device, try GetConfiguration");
                    if (_device.GetConfiguration(out config))
                        return true;
                    return false;
                }
                return false;
            }
            catch (Exception e)
            {
                _logger.WarnException("CheckConnectivity error: ", e);
                return false;
            }
        }

        /// <summary>
        /// Stops the read loop and aborts any pending read so the thread can leave Read, then
        /// raises Disconnected. It is reached from the read thread, a failed write or the global
        /// error event.
        /// </summary>
        private void Disconnect()
        {
            _logger.Debug("Entered Disconnect()");
            ContinueReadProcessing = false;
            if (_usbReader != null)
                _usbReader.Abort();
            Disconnected(this, EventArgs.Empty);
        }


        /// <summary>
        /// Shut down the comm layer
        /// </summary>
        public void Dispose()
        {
            // Kill the read thread - we can't talk to the device anymore as we're going to tear it down soon.
            ContinueReadProcessing = false;

            // Wait for the read thread to exit (there is none when Init could not configure the device).
            ReadThread?.Join(2000);
            // This is logged even when Join timed out; the IsAlive check below tells whether the
            // thread really ended.
            _logger.Debug("Reader thread terminated.");

            // If the thread is still alive, kill it.  This normally will happen if we're not getting events from libusb.
            if (ReadThread != null && ReadThread.IsAlive)
            {
                // Abort is the last resort when Read has not returned within the 2 s wait.
                ReadThread.Abort();
                _logger.Warn("Reader thread terminated with a vengeance.");
            }

            // Let the monousb device release its claim.
            var monodev = _device as MonoUsbDevice;
            // Only a MonoUsbDevice claimed the interface in Init, so only it releases it here.
            if (monodev != null)
                monodev.ReleaseInterface(_interfaceId);

            // Dispose.
            _device.Close();

            //Clean up
            UsbGlobals.UsbErrorEvent -= new EventHandler<UsbError>(UsbGlobals_UsbErrorEvent);
        }
    }
}
