using System.Linq;
using Jalvavik.Fuse.GeneralUtil;
using Xunit;

namespace Jalvavik.Fuse.Tests
{
    public class GeneralUtilTests
    {
        [Fact]
        public void EachDeviceLeadsToItsPresetCapabilitiesAndUnknownIdsToNone()
        {
            var devices = typeof(DeviceCapabilities).GetFields().Where(f => f.FieldType == typeof(DeviceCapabilities))
                .Select(f => (DeviceCapabilities)f.GetValue(null)).ToList();
            foreach (var device in devices)
            {
                PresetCapabilities preset = device.PresetCapabilities;
                Assert.NotNull(preset);
                Assert.Same(preset, PresetCapabilities.LookupByProductId(preset.ProductId));
                Assert.True(!device.HasExpressionPedal || preset.AllowsExpressionPedal, device.DeviceFirmwareName);
                Assert.Equal(device.SupportsFxBypassLoop, preset.SupportsFxBypassLoop);
                Assert.Equal(device.SupportsDualExpressionPedals, preset.SupportsDualExpressionPedals);
            }
            Assert.Same(PresetCapabilities.MustangFloorV2Capabilities, DeviceCapabilities.MustangFloorV2Capabilities.PresetCapabilities);
            Assert.True(DeviceCapabilities.SuperchampCapabilities.PresetCapabilities.SupportsUsbGainControl);
            Assert.Equal(13, DeviceCapabilities.Mustang345V2Capabilities.PresetCapabilities.FxDbId);
            Assert.Null(PresetCapabilities.LookupByProductId(0));
            Assert.Null(PresetCapabilities.LookupByProductId(4242));
        }

        [Fact]
        public void ObservableSetsTheNamedPropertyAndNotifies()
        {
            var item = new Item();
            string changed = null;
            item.PropertyChanged += (s, e) => changed = e.PropertyName;
            item.SetAndNotify(() => item.Value, 7);
            Assert.Equal(7, item.Value);
            Assert.Equal("Value", changed);
        }

        [Fact]
        public void FileNamesLoseTheCharactersAFileCannotHold()
        {
            Assert.Equal("ab.fuse", FileUtils.RemoveInvalidFileNameCharacters("a/b\0.fuse"));
        }

        private class Item : Observable
        {
            public int Value { get; set; }
        }
    }
}
