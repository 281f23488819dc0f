/*
 * Binds device PIDs 0x0005 and 0x0007 to a MustangDevice subclass. It differs from its siblings
 * only in its firmware folder and file name and in returning the Mustang345V1 capability set.
 */
using System;

using System.IO;

using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.SoldaTor;

namespace Jalvavik.Fuse.DevComms
{
    [DevicePid(0x0007)]
    [DevicePid(0x0005)]
    public class Mustang345Device : MustangDevice
    {

        public override String DefaultFirmwarePath
        {
            get
            {
                return GlobalStrings.DEFAULT_FIRMWARE_BASE_PATH + "MustangHigh" + System.IO.Path.DirectorySeparatorChar + "Mustang_III.upd";
            }
        }

        /// <summary>
        /// Adds no setup of its own; all communication work is inherited from MustangDevice.
        /// </summary>
        public Mustang345Device(ICommunicationLayer commLayer, Int16 pid)
            : base(commLayer, pid)
        {
        }
        public override DeviceCapabilities DeviceCapabilities
        {
            get
            {
                return DeviceCapabilities.Mustang345V1Capabilities;
            }
        }      
    }
}
