/*
 * Finds connected devices by reflecting over this assembly for concrete BaseDevice subclasses
 * tagged with DevicePidAttribute, then probing each tagged product id under one fixed vendor id.
 * When a probe finds hardware, it is wrapped in a communication layer: the HidApi interop layer,
 * or a NativeHIDCommLayer over a UsbHidPort. The matching device class is then built from that
 * layer and the pid. Devices are yielded lazily, so each enumeration rescans and probes afresh,
 * and only devices not reporting Disconnected are returned.
 */
namespace Jalvavik.Fuse.DevComms
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using Jalvavik.Fuse.DevComms.CommunicationLayer;
    using Jalvavik.Fuse.DevComms.Events;
    using NLog;

    using UsbLibrary;

    public class DeviceLocator
    {
        private const ushort JALVAVIK_VID = 0x1ED8; //7896;

        private static object _instanceLock = new object();
        private static DeviceLocator _instance;
        private static Logger _logger = LogManager.GetCurrentClassLogger();

	    /// <summary>
	    /// The names are compared as strings by GetAvailableDevices; only HIDAPI selects the
	    /// interop path, and any other string, null included, takes the UsbLibrary path.
	    /// </summary>
	    public enum UseAPI { HIDAPI = 0, USB_LIBRARY = 1 }

	    /// <summary>
	    /// Double-checked lock: the outer null test skips locking once the instance exists, and the
	    /// inner one stops two threads that both saw null from each building an instance.
	    /// </summary>
	    public static DeviceLocator Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new DeviceLocator();
                        }
                    }
                }
                return _instance;
            }
        }

        private DeviceLocator()
        {
        }

        public IEnumerable<IDevice> GetAvailableDevices()
        {
            return GetAvailableDevices(UseAPI.HIDAPI.ToString());
        }

        public IEnumerable<IDevice> GetAvailableDevices(string api)
        {
            if (api == UseAPI.HIDAPI.ToString())
            {
                // One pid is produced per attribute, so a class tagged with several pids is probed
                // for each, and a pid shared by two classes is probed twice.
                foreach (var pid in Assembly.GetExecutingAssembly().GetTypes()
                    .Where(t => (!t.IsAbstract && t.IsSubclassOf(typeof(BaseDevice))))
                    .SelectMany<Type, DevicePidAttribute, short>((t) => (DevicePidAttribute[])t.GetCustomAttributes(typeof(DevicePidAttribute), false),
                        (t, attrib) => attrib.Pid).AsEnumerable())
                {
                    HidApiInteropCommLayer layer;
                    // Convert.ToUInt16 throws OverflowException for a negative pid; a null layer
                    // means nothing answered and the pid is skipped.
                    if ((layer = HidApiInteropCommLayer.GetDevice(JALVAVIK_VID, Convert.ToUInt16(pid))) != null)
                    {
                        // The device type needs a constructor taking the layer and a short; when
                        // several classes carry this pid the first one found wins, and a type that
                        // is not IDevice gives null and is dropped.
                        var device = Assembly.GetExecutingAssembly().GetTypes()
                            .Where(t => (!t.IsAbstract && t.IsSubclassOf(typeof(BaseDevice)))).SelectMany((t) => (DevicePidAttribute[])t.GetCustomAttributes(typeof(DevicePidAttribute), false),
                                (t, attrib) => new { type = t, attrib = attrib })
                            .Where(t => t.attrib.Pid == pid)
                            .Select(t => Activator.CreateInstance(t.type, new object[] { layer, pid }) as IDevice).FirstOrDefault();

                        if (device != null && device.OperationalMode != ConnectionState.Disconnected)
                        {
                            yield return device;
                        }
                    }
                }
            }
            else
            {
                foreach (var pid in Assembly.GetExecutingAssembly().GetTypes()
                    .Where(t => (!t.IsAbstract && t.IsSubclassOf(typeof(BaseDevice))))
                    .SelectMany<Type, DevicePidAttribute, short>((t) => (DevicePidAttribute[])t.GetCustomAttributes(typeof(DevicePidAttribute), false),
                        (t, attrib) => attrib.Pid).AsEnumerable())
                {
                    UsbHidPort hidport = new UsbHidPort();

                    hidport.VendorId = JALVAVIK_VID;
                    hidport.ProductId = pid;
                    // SpecifiedDevice is checked after this probe; when it is null the pid is
                    // skipped without building a layer.
                    hidport.CheckDevicePresent();

                    if (hidport.SpecifiedDevice != null)
                    {
                        var hidLayer = new NativeHIDCommLayer(hidport);
                        var device = Assembly.GetExecutingAssembly().GetTypes()
                            .Where(t => (!t.IsAbstract && t.IsSubclassOf(typeof(BaseDevice)))).SelectMany((t) => (DevicePidAttribute[])t.GetCustomAttributes(typeof(DevicePidAttribute), false),
                                (t, attrib) => new { type = t, attrib = attrib })
                            .Where(t => t.attrib.Pid == pid)
                            .Select(t => Activator.CreateInstance(t.type, new object[] { hidLayer, pid }) as IDevice).FirstOrDefault();

                        if (device != null && device.OperationalMode != ConnectionState.Disconnected)
                        {
                            yield return device;
                        }
                    }
                }
            }
        }

        public void Cleanup()
        {
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    internal class DevicePidAttribute : Attribute
    {
        /// <summary>
        /// Compared against probed pids and passed to the device constructor alongside the layer.
        /// </summary>
        public short Pid { get; private set; }

        public DevicePidAttribute(short pid)
        {
            this.Pid = pid;
        }
    }
}
