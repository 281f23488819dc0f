using System;
using System.Linq;
using Jalvavik.Fuse.DevComms.CommunicationLayer;
using UsbLibrary;
using NLog;
using Jalvavik.Fuse.DevComms.Events;
using System.Diagnostics;
using System.IO;

namespace Jalvavik.Fuse.DevComms.CommunicationLayer
{
    /// <summary>
    /// Implementation of ICommunication Layer that wraps the native windows hid stuff
    /// </summary>
    class NativeHIDCommLayer : ICommunicationLayer
    {
        // Keeps track of the current serial number.  This helps us restablish our connections
        //    after a power cycle.
        public string SerialNumber { get; set; }
        /// <summary>
        /// DoHeartbeat is not read anywhere in this class.
        /// </summary>
        public bool DoHeartbeat {get;set;}

        Logger _logger;
        UsbHidPort _usb;
        IntPtr _handle;
        public NativeHIDCommLayer(UsbHidPort usb)
        {
            _logger = LogManager.GetCurrentClassLogger();
            _handle = new IntPtr(0);
            _usb = usb;
            _handle = Process.GetCurrentProcess().Handle;
        }

        /// <summary>
        /// interfaceId and writerMode are ignored; this layer only hooks the UsbLibrary events.
        /// SpecifiedDevice must be non-null and a HIDDevice, or the cast and member access throw.
        /// </summary>
        public void Init(int interfaceId, UsbCommunicationMode writerMode)
        {
            _usb.OnDeviceArrived += new EventHandler(onDeviceArrived);
            ((HIDDevice)_usb.SpecifiedDevice).OnDeviceRemoved += new EventHandler(onDeviceRemoved);
            _usb.SpecifiedDevice.DataReceived += new UsbLibrary.DataReceivedEventHandler(onDataRecieved);
        }

        private void onDataRecieved(object sender, UsbLibrary.DataReceivedEventArgs args)
        {
            // Drops the first byte of each incoming report, mirroring the leading byte SendData
            // adds. For example, a 65-byte report reaches subscribers as 64 bytes.
            DataReceived(this, new DataEventArgs(args.data.Skip(1).Take(args.data.Length - 1).ToArray()));
        }

        private void onDeviceRemoved(object sender, EventArgs e)
        {
            _logger.Debug("Device removed: " + _usb.SpecifiedDevice.ToString());
            // Device removal is the only path to Disconnected in this layer.
            Disconnected(this, EventArgs.Empty);
        }

        private void onDeviceArrived(object sender, EventArgs e)
        {
            _logger.Debug("Device arrived: " + _usb.SpecifiedDevice.ToString());
        }

        public bool SendData (byte[] data)
        {
            //Package this up in another array because we need it to start with a 0 for some reason.
            //*(Reference has to do with hidapi requiring an additional byte (at the beginning) to handle either Feature or Interrupt modes.
            //This byte (in either case) always appears to be zero.  I'm guessing the same is true of this device, but I don't know yet.
            MemoryStream stream = new MemoryStream();
            stream.WriteByte(0);
            stream.Write(data, 0, data.Length);
            // The array sent is one byte longer than data: a 64-byte payload goes out as 65 bytes
            // with a 0 in front.
            bool success  = _usb.SpecifiedDevice.SendData(stream.ToArray());
                return success;
        }

        /// <summary>
        /// Occurs when data has been received by the UsbLibrary. 
        /// </summary>
        public event EventHandler<DataEventArgs> DataReceived = delegate { };
        /// <summary>
        /// Occurs when the device has been disconnected. 
        /// </summary>
        public event EventHandler Disconnected = delegate { };

        /// <summary>
        /// Start and Stop do nothing; reports flow as soon as Init has subscribed.
        /// </summary>
        public void Start()
        {
           
        }

        public void Stop()
        {
            
        }

        public void Dispose()
        {
            // Each removal builds a new delegate, which still detaches the handler because
            // delegates compare equal by target and method.
            _usb.OnDeviceArrived -= new EventHandler(onDeviceArrived);
            ((HIDDevice)_usb.SpecifiedDevice).OnDeviceRemoved -= new EventHandler(onDeviceRemoved);
            _usb.SpecifiedDevice.DataReceived -= new UsbLibrary.DataReceivedEventHandler(onDataRecieved);

            // A failed unregister is only logged, and Dispose still returns normally.
            if (!_usb.UnregisterHandle())
                _logger.Warn("Failed to unregister usb handle.");
        }
     }
}
