/*
 * Binds device PIDs 0x0004 and 0x0006 to a MustangDevice subclass. It adds only two fixed values:
 * a default firmware path built from the shared base path, a folder and a file name, and the
 * Mustang12V1 capability set.
 */
using System;

using System.IO;

using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.SoldaTor;
using Jalvavik.Fuse.DevComms.Messages;

namespace Jalvavik.Fuse.DevComms
{
    [DevicePid(0x0004)]
    [DevicePid(0x0006)]
    public class Mustang12Device : MustangDevice
    {
        public override String DefaultFirmwarePath
        {
            get
            {
                return GlobalStrings.DEFAULT_FIRMWARE_BASE_PATH + "MustangLow" + System.IO.Path.DirectorySeparatorChar + "Mustang_I.upd";
            }
        }

        /// <summary>
        /// Adds no setup of its own; all communication work happens in MustangDevice.
        /// </summary>
        public Mustang12Device(ICommunicationLayer commLayer, Int16 pid) : base(commLayer, pid)
        {
        }
        public override DeviceCapabilities DeviceCapabilities
        {
            get
            {
                return DeviceCapabilities.Mustang12V1Capabilities;
            }
        }
    }
}
