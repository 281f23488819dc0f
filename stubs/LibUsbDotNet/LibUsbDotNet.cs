// Stand-in for the LibUsbDotNet package that 001 DevComms uses (LibUsbDotNetCommLayer); that package is not served here.
// Only the members that file calls, done through libusb-1.0 ("libusb-1.0.so.0") by P/Invoke.
using System;
using System.Runtime.InteropServices;
using LibUsbDotNet.Main;

namespace LibUsbDotNet.Main
{
    public enum ErrorCode
    {
        None = 0,
        IoTimedOut = -7,
        SemTimedout = -13,
        IoCancelled = -14,
        UnknownError = -99
    }

    public enum ReadEndpointID : byte
    {
        Ep01 = 0x81
    }

    public enum WriteEndpointID : byte
    {
        Ep01 = 0x01
    }

    /// <summary>bmRequestType bits of a control transfer (host to device).</summary>
    public enum UsbRequestType : byte
    {
        TypeClass = 0x20
    }

    /// <summary>bRequest of a control transfer: the HID class SET_REPORT request.</summary>
    public enum DeviceRequestType : byte
    {
        Control = 0x09
    }

    public struct UsbSetupPacket
    {
        public byte RequestType;
        public byte Request;
        public short Value;
        public short Index;
        public short Length;

        public UsbSetupPacket(UsbRequestType requestType, DeviceRequestType request, short value, short index, short length)
        {
            RequestType = (byte)requestType;
            Request = (byte)request;
            Value = value;
            Index = index;
            Length = length;
        }
    }

    public class UsbError : EventArgs
    {
        public ErrorCode ErrorCode { get; private set; }

        public UsbError(ErrorCode errorCode)
        {
            ErrorCode = errorCode;
        }

        public override string ToString()
        {
            return ErrorCode.ToString();
        }
    }

    public static class UsbGlobals
    {
        public static event EventHandler<UsbError> UsbErrorEvent;

        internal static ErrorCode Report(int result)
        {
            var code = result >= 0 ? ErrorCode.None : Enum.IsDefined(typeof(ErrorCode), result) ? (ErrorCode)result : ErrorCode.UnknownError;
            if (code != ErrorCode.None && code != ErrorCode.IoTimedOut)
            {
                UsbErrorEvent?.Invoke(null, new UsbError(code));
            }
            return code;
        }
    }

    internal static class LibUsb
    {
        private const string LIBUSB = "libusb-1.0.so.0";

        [DllImport(LIBUSB)] internal static extern int libusb_init(out IntPtr context);
        [DllImport(LIBUSB)] internal static extern IntPtr libusb_open_device_with_vid_pid(IntPtr context, ushort vid, ushort pid);
        [DllImport(LIBUSB)] internal static extern void libusb_close(IntPtr handle);
        [DllImport(LIBUSB)] internal static extern int libusb_set_configuration(IntPtr handle, int configuration);
        [DllImport(LIBUSB)] internal static extern int libusb_get_configuration(IntPtr handle, out int configuration);
        [DllImport(LIBUSB)] internal static extern int libusb_claim_interface(IntPtr handle, int interfaceNumber);
        [DllImport(LIBUSB)] internal static extern int libusb_release_interface(IntPtr handle, int interfaceNumber);
        [DllImport(LIBUSB)] internal static extern int libusb_interrupt_transfer(IntPtr handle, byte endpoint, byte[] data, int length, out int transferred, uint timeout);
        [DllImport(LIBUSB)] internal static extern int libusb_control_transfer(IntPtr handle, byte requestType, byte request, ushort value, ushort index, byte[] data, ushort length, uint timeout);
    }
}

namespace LibUsbDotNet
{
    /// <summary>An opened USB device.</summary>
    public abstract class UsbDevice
    {
        private const uint ControlTimeout = 1000;

        internal IntPtr Handle;

        public bool IsOpen
        {
            get { return Handle != IntPtr.Zero; }
        }

        public bool SetConfiguration(byte config)
        {
            return UsbGlobals.Report(LibUsb.libusb_set_configuration(Handle, config)) == ErrorCode.None;
        }

        public bool GetConfiguration(out byte config)
        {
            int value;
            bool ok = UsbGlobals.Report(LibUsb.libusb_get_configuration(Handle, out value)) == ErrorCode.None;
            config = (byte)value;
            return ok;
        }

        public UsbEndpointReader OpenEndpointReader(ReadEndpointID endpoint)
        {
            return new UsbEndpointReader(this, (byte)endpoint);
        }

        public UsbEndpointWriter OpenEndpointWriter(WriteEndpointID endpoint)
        {
            return new UsbEndpointWriter(this, (byte)endpoint);
        }

        public bool ControlTransfer(ref UsbSetupPacket setupPacket, byte[] buffer, int bufferLength, out int lengthTransferred)
        {
            int result = LibUsb.libusb_control_transfer(Handle, setupPacket.RequestType, setupPacket.Request, (ushort)setupPacket.Value,
                (ushort)setupPacket.Index, buffer, (ushort)bufferLength, ControlTimeout);
            lengthTransferred = Math.Max(0, result);
            return UsbGlobals.Report(result) == ErrorCode.None;
        }

        public bool Close()
        {
            if (!IsOpen)
            {
                return false;
            }
            LibUsb.libusb_close(Handle);
            Handle = IntPtr.Zero;
            return true;
        }
    }

    public abstract class UsbEndpointBase
    {
        private readonly UsbDevice _device;
        private readonly byte _endpoint;
        private volatile bool _aborted;

        internal UsbEndpointBase(UsbDevice device, byte endpoint)
        {
            _device = device;
            _endpoint = endpoint;
        }

        /// <summary>Interrupt transfer; a negative timeout waits without limit.</summary>
        protected ErrorCode Transfer(byte[] buffer, int offset, int count, int timeout, out int transferred)
        {
            transferred = 0;
            if (_aborted)
            {
                return ErrorCode.IoCancelled;
            }
            var data = new byte[count];
            Array.Copy(buffer, offset, data, 0, Math.Min(count, buffer.Length - offset));
            int result = LibUsb.libusb_interrupt_transfer(_device.Handle, _endpoint, data, count, out transferred, timeout < 0 ? 0u : (uint)timeout);
            Array.Copy(data, 0, buffer, offset, Math.Min(transferred, buffer.Length - offset));
            return UsbGlobals.Report(result);
        }

        /// <summary>
        /// In this stub, Abort only sets a flag that Transfer checks before it starts, so a
        /// transfer already waiting inside libusb runs until it completes or times out, and every
        /// later Read or Transfer on this endpoint returns IoCancelled because nothing clears the
        /// flag. LibUsbDotNet's Abort instead cancels pending transfers on the endpoint.
        /// </summary>
        public void Abort()
        {
            _aborted = true;
        }
    }

    public class UsbEndpointReader : UsbEndpointBase
    {
        internal UsbEndpointReader(UsbDevice device, byte endpoint) : base(device, endpoint)
        {
        }

        public ErrorCode Read(byte[] buffer, int timeout, out int transferLength)
        {
            return Transfer(buffer, 0, buffer.Length, timeout, out transferLength);
        }
    }

    public class UsbEndpointWriter : UsbEndpointBase
    {
        internal UsbEndpointWriter(UsbDevice device, byte endpoint) : base(device, endpoint)
        {
        }

        public new ErrorCode Transfer(byte[] buffer, int offset, int length, int timeout, out int transferLength)
        {
            return base.Transfer(buffer, offset, length, timeout, out transferLength);
        }
    }
}

namespace LibUsbDotNet.MonoLibUsb
{
    /// <summary>A device opened through libusb-1.0 by vendor and product id.</summary>
    public class MonoUsbDevice : UsbDevice
    {
        private static IntPtr _context;

        public MonoUsbDevice(ushort vendorId, ushort productId)
        {
            if (_context == IntPtr.Zero)
            {
                LibUsb.libusb_init(out _context);
            }
            Handle = LibUsb.libusb_open_device_with_vid_pid(_context, vendorId, productId);
        }

        public bool ClaimInterface(int interfaceId)
        {
            return UsbGlobals.Report(LibUsb.libusb_claim_interface(Handle, interfaceId)) == ErrorCode.None;
        }

        public bool ReleaseInterface(int interfaceId)
        {
            return UsbGlobals.Report(LibUsb.libusb_release_interface(Handle, interfaceId)) == ErrorCode.None;
        }
    }
}
