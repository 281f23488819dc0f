/*
 * Wraps the native hidapi library through P/Invoke so that one HID device, held as a native
 * handle, can be opened, read, written and queried for its descriptor strings. A caller opens the
 * device first, either with Open or through GetDevice, and then calls Init. Init records the
 * serial number and starts a background thread that polls Read and raises DataReceived for each
 * report it gets. Read, Write and Close share one lock, so the read thread and callers on other
 * threads never use the handle at the same moment. Any read failure, Stop or a failed Init goes
 * through Disconnect, which ends the loop and raises Disconnected.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Jalvavik.Fuse.DevComms.Events;
using NLog;

namespace Jalvavik.Fuse.DevComms.CommunicationLayer
{
    class HidApiInteropCommLayer : ICommunicationLayer
    {
        /// <summary>
        /// Serializes Read, Write and Close, which the read thread and caller threads reach
        /// concurrently.
        /// </summary>
        object _locker = new object();
        // Keeps track of the current serial number.  This helps us restablish our connections
        //    after a power cycle.
        private string _serialNumber = string.Empty;

        /// <summary>
        /// Volatile so that a false written by Disconnect or Dispose on another thread is seen by
        /// the next check in ReadLoop.
        /// </summary>
        protected volatile bool ContinueReadProcessing = true;

        const string HIDAPI_DLL = "hidapi.dll";


        [DllImport(HIDAPI_DLL)]
        static extern int hid_read(IntPtr device, [Out] [MarshalAs(UnmanagedType.LPArray)] byte[] data, uint length);

        /// <summary>
        /// The timeout is in milliseconds; hidapi returns 0 when no report arrives in that time and
        /// a negative value on error.
        /// </summary>
        [DllImport(HIDAPI_DLL)]
        static extern int hid_read_timeout(IntPtr device, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] data, uint length, int timeout);

        // Open a HID device using a Vendor ID (VID), Product ID (PID) and optional serial number.
        [DllImport(HIDAPI_DLL)]
        static extern IntPtr hid_open(ushort vid, ushort pid, [MarshalAs(UnmanagedType.LPWStr)] string serial);

        [DllImport(HIDAPI_DLL)]
        static extern void hid_close(IntPtr device);

        [DllImport(HIDAPI_DLL)]
        static extern int hid_init();

        [DllImport(HIDAPI_DLL)]
        static extern int hid_exit();

        [DllImport(HIDAPI_DLL)]
        static extern int hid_get_product_string(IntPtr device, [Out] byte[] _string, uint length);

        [DllImport(HIDAPI_DLL)]
        static extern int hid_get_manufacturer_string(IntPtr device, [Out] byte[] _string, uint length);

        [DllImport(HIDAPI_DLL)]
        static extern int hid_get_feature_report(IntPtr device, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] data, uint length);

        [DllImport(HIDAPI_DLL)]
        static extern int hid_get_serial_number_string(IntPtr device, [Out] byte[] serial, uint maxlen);

        [DllImport(HIDAPI_DLL)]
        static extern int hid_get_indexed_string(IntPtr device, int string_index, [Out] byte[] _string, uint maxlen);

        [DllImport(HIDAPI_DLL)]
        static extern IntPtr hid_error(IntPtr device);

        [DllImport(HIDAPI_DLL)]
        static extern int hid_send_feature_report(IntPtr device, [In][MarshalAs(UnmanagedType.LPArray)] byte[] data, uint length);

        [DllImport(HIDAPI_DLL)]
        static extern int hid_set_nonblocking(IntPtr device, [In]
        [MarshalAs(UnmanagedType.SysInt)] bool nonblock);

        [DllImport(HIDAPI_DLL)]
        static extern int hid_write(IntPtr device, [In][MarshalAs(UnmanagedType.LPArray)] byte[] data, uint length);

        [DllImport(HIDAPI_DLL)]
        static extern IntPtr hid_open_path([
                    In][MarshalAs(UnmanagedType.LPStr)] string path);

        /// <summary>
        /// IntPtr.Zero means no device is open; AssertValidDev and IsOpen both test this.
        /// </summary>
        protected IntPtr _device;
        private int _interfaceId;
        private UsbCommunicationMode _writerMode;

        public HidApiInteropCommLayer()
        {
        }

        public bool IsOpen()
        {
            return _device != IntPtr.Zero;
        }


        public void Open(ushort vid, ushort pid, string serial)
        {
            // Only one handle per instance; Close must clear _device before another Open.
            if (_device != IntPtr.Zero)
            {
                throw new Exception("a device is already opened; close it first.");
            }
            // hid_open returns IntPtr.Zero when no device matches, and no exception is raised, so
            // callers must check IsOpen afterwards.
            IntPtr nativeResult = hid_open(vid, pid, serial);
            _device = nativeResult;
        }

        public int Read(byte[] buffer, int length)
        {
            lock (_locker)
            {
                AssertValidDev();
                // The 1 ms timeout keeps the call short, so ReadLoop sees a cleared flag quickly.
                // A 0 return just means no report yet.
                int nativeResult = hid_read_timeout(_device, buffer, (uint)length, 1);
                if (nativeResult < 0)
                {
                    throw new Exception("Failed to Read.");
                }
                return nativeResult;
            }
        }

        public void Close()
        {
            lock (_locker)
            {
                // Throws if nothing is open, so Dispose checks IsOpen before calling Close.
                AssertValidDev();
                hid_close(_device);
                _device = IntPtr.Zero;
            }
        }

        public int ExitHidAPI()
        {
            return hid_exit();
        }
        public string GetProductString()
        {
            AssertValidDev();
            var buffer = new byte[1000];
            // 1000 / 4 - 1 gives 249, which is the maximum length hidapi may fill. The rest of the
            // zeroed buffer stays '\0' for EncodeBuffer to trim. GetManufacturerString,
            // GetIndexedString and GetSerialNumberString use the same arithmetic.
            int nativeResult = hid_get_product_string(_device, buffer, (uint)(buffer.Length / 4) - 1);
            if (nativeResult < 0)
            {
                throw new Exception("failed to receive product string");
            }
            return EncodeBuffer(buffer);
        }
        public string GetManufacturerString()
        {
            AssertValidDev();
            var buffer = new byte[1000];
            int nativeResult = hid_get_manufacturer_string(_device, buffer, (uint)(buffer.Length / 4) - 1);
            if (nativeResult < 0)
            {
                throw new Exception("failed to receive manufacturer string");
            }
            return EncodeBuffer(buffer);
        }

        public int GetFeatureReport(byte[] buffer, int length)
        {
            AssertValidDev();
            var nativeResult = hid_get_feature_report(_device, buffer, (uint)length);
            if (nativeResult < 0)
            {
                throw new Exception("failed to get feature report");
            }
            return nativeResult;
        }
        public int SendFeatureReport(byte[] buffer)
        {
            var numWritten = hid_send_feature_report(_device, buffer, (uint)buffer.Length);
            return numWritten;
        }
        public int Write(byte[] buffer)
        {
            lock (_locker)
            {
                AssertValidDev();
                // The length is fixed at 65, matching the one leading zero byte plus 64 data bytes
                // that SendData builds.
                var numWritten = hid_write(_device, buffer, 65);

                if( numWritten < 0)
                {
                    // Error() reads hidapi's last error text for this handle, which is more useful
                    // than the bare return code.
                    _logger.Warn("Write failed with return code: " + Error());
                }

                return numWritten;
            }
        }

        public string Error()
        {
            AssertValidDev();
            var resultPtr = hid_error(_device);
            // hid_error returns a pointer to a native string; PtrToStringAuto copies it into a
            // managed string.
            return Marshal.PtrToStringAuto(resultPtr);
        }
        public string GetIndexedString(int index)
        {
            AssertValidDev();
            var buffer = new byte[1000];
            int nativeResult = hid_get_indexed_string(_device, index, buffer, (uint)(buffer.Length / 4) - 1);
            if (nativeResult < 0)
            {
                throw new Exception("failed to receive indexed string");
            }
            return EncodeBuffer(buffer);
        }
        public string GetSerialNumberString()
        {
            AssertValidDev();
            var buffer = new byte[1000];
            int nativeResult = hid_get_serial_number_string(_device, buffer, (uint)(buffer.Length / 4) - 1);
            if (nativeResult < 0)
            {
                throw new Exception("failed to receive serial number string");
            }
            return EncodeBuffer(buffer);
        }
        //We get zero bit padded data back; here we trim it and convert it to a string.
        private string EncodeBuffer(byte[] buffer)
        {
            // The buffer is decoded as UTF-16. Every unfilled byte pair becomes '\0', and Trim
            // removes those from both ends.
            string str = System.Text.Encoding.Unicode.GetString(buffer);
            return str.Trim('\0');
        }

        private void AssertValidDev()
        {
            if (_device == IntPtr.Zero)
            {
                throw new Exception("No device opened");
            }
        }

        public static HidApiInteropCommLayer GetDevice(ushort vid, ushort pid)
        {
            try
            {
                var dev = new HidApiInteropCommLayer();
                dev.Open(vid, pid, null);
                // Open does not throw on a missing device, so the handle is tested here and null
                // is returned instead of a closed instance.
                return dev._device != IntPtr.Zero ? dev : null;
            }
            catch (BadImageFormatException e)
            {
                // Loading hidapi.dll raises BadImageFormatException when the native image cannot
                // be loaded into this process. That case is logged separately from an ordinary
                // open failure.
                _logger.ErrorException("Exception loading hidapi.dll: ", e);
                return null;
            }
            catch (Exception ex)
            {
                _logger.ErrorException("Exception opening device: ", ex);
                return null;
            }
        }

        static NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        public void Init(int interfaceId, UsbCommunicationMode writerMode)
        {

            try
            {
                // Interface id and writer mode are only stored here; nothing else in this class
                // reads them.
                _interfaceId = interfaceId;
                _writerMode = writerMode;
                //If the device is already open, we need to get the serial number.  We do this because the device
                //doesn't send us messages on reconnect and we need something to link them together.
                if (IsOpen())
                {
                    _logger.Debug("**_______**____________**Connected to device");
                    // The serial number is read while the handle is known good, so the
                    // SerialNumber property can tie a reconnected device back to this one.
                    _serialNumber = GetSerialNumberString();

                    // The flag must be true before the thread starts, or ReadLoop would exit at
                    // once.
                    ContinueReadProcessing = true;
                    //Start a read thread the same as in libusb
                    ReadThread = new Thread(ReadLoop);
                    ReadThread.Name = "HidApiReadThread";
                    ReadThread.Start();
                }
                else
                {
                    // With no open handle, Init raises Disconnected at once instead of starting a
                    // read thread.
                    Disconnect();
                    _logger.Debug("Device wasn't open.");
                }
            }
            catch (Exception e)
            {
                _logger.WarnException("Exception during Init.", e);
            }
        }

        public bool SendData(byte[] data)
        {
            try
            {
                //Package this up in another array because we need it to start with a 0 for some reason.
                //*(Reference has to do with hidapi requiring an additional byte (at the beginning) to handle either Feature or Interrupt modes.
                //This byte (in either case) always appears to be zero.
                MemoryStream stream = new MemoryStream(65);
                // Example: a 64-byte payload becomes a 65-byte array, [0, d0 … d63].
                stream.WriteByte(0);
                // Exactly 64 bytes are copied. A shorter array makes Write throw, which the catch
                // below turns into a false return.
                stream.Write(data, 0, 64);

                // Write logs failures itself and returns the raw hidapi code, which is negative on
                // error.
                int result = Write(stream.ToArray());
                if (result < 0)
                {
                    _logger.Warn("SendData failed with return code: " + result);
                    _logger.Warn(Error());
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                _logger.WarnException("Exception sending data.", e);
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
        /// Start listening to the device for reports.
        /// </summary>
        public void Start()
        {
            // Only sets the flag. It creates no thread, so a ReadLoop that has already exited
            // stays stopped.
            ContinueReadProcessing = true;
        }

        /// <summary>
        /// Stop listening to the device for reports.
        /// </summary>
        public void Stop()
        {
            // Stop ends the read loop and also raises Disconnected.
            Disconnect();
        }

        public string SerialNumber
        {
            get { return _serialNumber; }
        }

        //We want our event handler to run off of this thread.
        Thread ReadThread;
        void ReadLoop()
        {
            //Culture is broken on usb thread
            CultureInfo culture = CultureInfo.InvariantCulture;
            // Both cultures are set to invariant, so formatting done by DataReceived handlers on
            // this thread does not depend on the machine's locale.
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;


            // Raised priority helps the 1 ms polling keep up with incoming reports.
            Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
            while (ContinueReadProcessing)
            {
                try
                {
                    // A new array each pass, so handlers may keep the array they receive. The
                    // whole 64 bytes are passed even when fewer were read.
                    var data = new byte[64];
                    var result = Read(data, 64);
                    if (result > 0)
                    {
                        // Handlers run on this read thread, not on the caller's thread.
                        DataReceived(this, new DataEventArgs(data));
                    }
                    else if (result < 0)
                    {
                        _logger.Debug("Read error: " + result);
                        _logger.Debug(Error());
                        // Disconnect clears ContinueReadProcessing, so this is the last pass of
                        // the loop.
                        Disconnect();
                    }
                }
                catch (Exception ex)
                {
                    _logger.WarnException("ReadLoop Received an exception: ", ex);
                    // Read throws on a negative hidapi result, so read failures usually arrive
                    // here; the loop then ends through Disconnect.
                    Disconnect();
                }
                //Give up some time
                Thread.Sleep(1);
            }
            _logger.Debug("Exited ReadLoop");
        }


        private void Disconnect()
        {
            _logger.Debug("Entered Disconnect()");
            // The flag is cleared before Disconnected is raised, so a handler that checks state
            // sees the loop as stopping.
            ContinueReadProcessing = false;
            Disconnected(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shut down the comm layer
        /// </summary>
        public void Dispose()
        {
            // Stop 
            ContinueReadProcessing = false;

            // ReadThread is null when Init found no open device.
            if (ReadThread != null)
            {
                // Wait for the read thread to terminate.
                ReadThread.Join(500);
                // Join may time out after 500 ms, so the IsAlive check below decides whether the
                // thread really stopped.
                _logger.Debug("Reader thread terminated.");

                // If the thread is still alive, kill it.  This normally will happen if we're not getting data from the device.
                if (ReadThread.IsAlive)
                {
                    // Thread.Abort is the last resort when the loop does not see the cleared flag
                    // within the join timeout.
                    ReadThread.Abort();
                    _logger.Warn("Reader thread terminated with a vengeance.");
                }
            }

            // Close the device, if we can.
            if (IsOpen())
            {
                // Close goes through the same lock as Read, so it waits for any read still in
                // progress.
                Close();
            }

            // hid_exit releases hidapi's global state. It runs whether or not a device was open.
            int result = ExitHidAPI();

            _logger.Debug("Exited Hid API with return code " + result);
        }
    }
}
