/*
 * Binds device PIDs 0x0014 and 0x0015 to a MustangDevice subclass. It supplies only a default
 * firmware path under the shared base path and the Mustang12V2 capability set.
 */
using System;
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.SoldaTor;
using System.IO;


namespace Jalvavik.Fuse.DevComms
{
    [DevicePid(0x0014)]
    [DevicePid(0x0015)]
    public class Mustang12V2Device : MustangDevice
    {
        public override String DefaultFirmwarePath
        {
            get
            {
                return GlobalStrings.DEFAULT_FIRMWARE_BASE_PATH + "MustangV2Low" + System.IO.Path.DirectorySeparatorChar + "Mustang_IV2.upd";
            }
        }
        /// <summary>
        /// Adds no setup of its own; the communication layer and PID go straight to MustangDevice.
        /// </summary>
        public Mustang12V2Device(ICommunicationLayer commLayer, Int16 pid)
            : base(commLayer, pid)
        {
        }
        public override DeviceCapabilities DeviceCapabilities
        {
            get
            {
                return DeviceCapabilities.Mustang12V2Capabilities;
            }
        }

    }
}
