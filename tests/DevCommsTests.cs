using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Jalvavik.Fuse.DevComms;
using Jalvavik.Fuse.DevComms.Messages;
using Jalvavik.Fuse.GeneralUtil;
using Xunit;

namespace Jalvavik.Fuse.Tests
{
    /// <summary>Runs the devices against the amplifier stand-in (stubs/amp), which the build puts beside the tests.</summary>
    public class DevCommsTests
    {
        public DevCommsTests()
        {
            Assert.NotNull(TestFolders.Root);
        }

        private static IDevice Find(int pid, string api = "HIDAPI")
        {
            Environment.SetEnvironmentVariable("JALVAVIK_AMP_PID", pid.ToString());
            return DeviceLocator.Instance.GetAvailableDevices(api).SingleOrDefault();
        }

        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 500 && !condition(); i++)
                Thread.Sleep(10);
            Assert.True(condition());
        }

        [Fact]
        public void TheAmpIsFoundAsItsDeviceClassAndLearnsItsFirmwareVersion()
        {
            foreach (string api in new[] { "HIDAPI", "USB_LIBRARY" })
            {
                IDevice device = Find(0x16, api);
                Assert.IsType<Mustang345V2Device>(device);
                Assert.Equal(ConnectionState.AudioHID, device.OperationalMode);
                Assert.Equal("Mustang V2 III/IV/V", device.Name);
                device.StartProcessing();
                WaitFor(() => device.FirmwareVersion != string.Empty);
                Assert.Equal("2.10 - (2026-12-11)", device.FirmwareVersion);
                Assert.Equal(new Version(2, 10, 7), device.FirmwareVersionDetail);
                device.StopProcessing();
            }

            IDevice boot = Find(0x17);
            Assert.IsType<Mustang345V2Device>(boot);
            Assert.Equal(ConnectionState.MustangFamilyFirmwareUpdateMode, boot.OperationalMode);
            boot.StartProcessing();
            boot.StopProcessing();

            Assert.IsType<MustangFloorDevice>(Find(0x12, "USB_LIBRARY"));
            Assert.Null(Find(0x99));
        }
    }
}
