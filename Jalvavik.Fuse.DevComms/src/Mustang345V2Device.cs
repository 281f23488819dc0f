/*
 * Binds device PIDs 0x0016 and 0x0017 to a MustangDevice subclass. It overrides only the default
 * firmware path, built from the shared base path, and the capability set, which is Mustang345V2.
 */
using System;
using Jalvavik.Fuse.GeneralUtil;

using Jalvavik.Fuse.SoldaTor;

using System.IO;


namespace Jalvavik.Fuse.DevComms
{
    [DevicePid(0x0016)]
    [DevicePid(0x0017)]
    public class Mustang345V2Device : MustangDevice
    {
        public override String DefaultFirmwarePath
        {
            get
            {
                return GlobalStrings.DEFAULT_FIRMWARE_BASE_PATH + "MustangV2High" + System.IO.Path.DirectorySeparatorChar + "Mustang_V2III.upd";
            }
        }

        /// <summary>
        /// Adds no setup of its own; the body is empty, so behaviour comes from MustangDevice.
        /// </summary>
        public Mustang345V2Device(ICommunicationLayer commLayer, Int16 pid)
            : base(commLayer, pid)
        {    
         
        }
        public override DeviceCapabilities DeviceCapabilities
        {
            get
            {
                return DeviceCapabilities.Mustang345V2Capabilities;
            }
        }  
    }
}
