// Stand-in for the UsbLibrary HID package that 001 DevComms uses (NativeHIDCommLayer and the USB_LIBRARY path of
// DeviceLocator); that package is not served here. Only the members those files call, done through hidapi
// ("hidapi.dll", the library that HidApiInteropCommLayer imports as well).
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace UsbLibrary
{
    public delegate void DataReceivedEventHandler(object sender, DataReceivedEventArgs args);

    public class DataReceivedEventArgs : EventArgs
    {
        /// <summary>The report read, report id (0) first.</summary>
        public readonly byte[] data;

        public DataReceivedEventArgs(byte[] data)
        {
            this.data = data;
        }
    }

    /// <summary>An opened HID device that reads its reports on its own thread.</summary>
    public class HIDDevice
    {
        private const int ReportLength = 64;

        internal IntPtr Handle;
        private readonly Thread _readThread;
        private volatile bool _reading = true;

        internal HIDDevice(IntPtr handle)
        {
            Handle = handle;
            _readThread = new Thread(ReadLoop) { IsBackground = true, Name = "UsbLibraryReadThread" };
            _readThread.Start();
        }

        public event EventHandler OnDeviceRemoved;

        public event DataReceivedEventHandler DataReceived;

        /// <summary>Writes one report; the first byte is the report id.</summary>
        public bool SendData(byte[] data)
        {
            return HidApi.hid_write(Handle, data, (uint)data.Length) >= 0;
        }

        internal void Close()
        {
            _reading = false;
            if (Thread.CurrentThread != _readThread)
            {
                _readThread.Join(1000);
            }
            HidApi.hid_close(Handle);
        }

        private void ReadLoop()
        {
            while (_reading)
            {
                var report = new byte[ReportLength];
                int read = HidApi.hid_read_timeout(Handle, report, ReportLength, 50);
                if (read < 0)
                {
                    _reading = false;
                    OnDeviceRemoved?.Invoke(this, EventArgs.Empty);
                }
                else if (read > 0)
                {
                    var data = new byte[ReportLength + 1];
                    Array.Copy(report, 0, data, 1, ReportLength);
                    DataReceived?.Invoke(this, new DataReceivedEventArgs(data));
                }
            }
        }
    }

    /// <summary>Finds the device with the given vendor and product id.</summary>
    public class UsbHidPort
    {
        public int VendorId { get; set; }

        public int ProductId { get; set; }

        /// <summary>The device found by CheckDevicePresent; null when there is none.</summary>
        public HIDDevice SpecifiedDevice { get; private set; }

        public event EventHandler OnDeviceArrived;

        public void CheckDevicePresent()
        {
            if (SpecifiedDevice != null)
            {
                return;
            }
            IntPtr handle = HidApi.hid_open((ushort)VendorId, (ushort)ProductId, null);
            if (handle != IntPtr.Zero)
            {
                SpecifiedDevice = new HIDDevice(handle);
                OnDeviceArrived?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool UnregisterHandle()
        {
            if (SpecifiedDevice == null)
            {
                return false;
            }
            SpecifiedDevice.Close();
            SpecifiedDevice = null;
            return true;
        }
    }

    internal static class HidApi
    {
        private const string HIDAPI_DLL = "hidapi.dll";

        [DllImport(HIDAPI_DLL)]
        internal static extern IntPtr hid_open(ushort vid, ushort pid, [MarshalAs(UnmanagedType.LPWStr)] string serial);

        [DllImport(HIDAPI_DLL)]
        internal static extern void hid_close(IntPtr device);

        [DllImport(HIDAPI_DLL)]
        internal static extern int hid_read_timeout(IntPtr device, [Out] byte[] data, uint length, int milliseconds);

        [DllImport(HIDAPI_DLL)]
        internal static extern int hid_write(IntPtr device, [In] byte[] data, uint length);
    }
}
