using System.Collections.Generic;
using System.IO;
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.Messages;
using Jalvavik.Fuse.Messages.EffectsKnobs;
using Jalvavik.Fuse.PresetLib;
using ProtoBuf;
using Xunit;

namespace Jalvavik.Fuse.Tests
{
    public class MessagesTests
    {
        private static T RoundTrip<T>(T message) where T : BaseMessage
        {
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize<BaseMessage>(stream, message);
                stream.Position = 0;
                return Assert.IsType<T>(Serializer.Deserialize<BaseMessage>(stream));
            }
        }

        [Fact]
        public void MessagesCrossAsBaseMessageWithTheirContents()
        {
            Assert.NotNull(TestFolders.Root);
            var preset = new Preset(PresetCapabilities.MustangFloorCapabilities) { UsbGain = 3, FxLoopStatus = true };
            preset.DlyModule = new FXModule(preset.Capabilities, FxDbDocFxTypes.DELAY, 0x16, 2);
            preset.SetFxParameter(FxDbDocFxTypes.DELAY, 2, 4321);
            preset.SetFxParameter(FxDbDocFxTypes.AMPLIFIER, 1, 999);
            preset.FuseModule.Name = "Lead";
            preset.FirstExpressionModule.HeelSetting = 12;
            Preset back = RoundTrip(new LoadPresetMessage { Preset = preset }).Preset;
            Assert.Equal(preset.AsXmlDocument().ToString(), back.AsXmlDocument().ToString());
            Assert.Equal(4321, back.DlyModule.Parameters[2].ParameterValue);
            Assert.Equal(preset.AmpModule.Parameters.Count, back.AmpModule.Parameters.Count);
            Assert.Equal(999, back.AmpModule.Parameters[1].ParameterValue);
            Assert.Equal(12, back.FirstExpressionModule.HeelSetting);

            var item = preset.AsPresetListItem();
            var added = RoundTrip(new AddPresetsMessage { Presets = new List<PresetListItem> { item } });
            Assert.Equal("Lead", added.Presets[0].Name);
            Assert.Equal(item.ProductId, added.Presets[0].ProductId);
            var listing = RoundTrip(new PresetListingMessage { Presets = new List<PresetListItem> { item }, PageIndex = 2 });
            Assert.Equal(2, listing.PageIndex);
            Assert.Equal(item.PresetType, listing.Presets[0].PresetType);

            var info = new EffectPresetInfo { KnobType = KnobPosition.Two, Position = 4, Name = "Wet", FxModules = new List<FXModule> { preset.DlyModule }, USBGain = 5 };
            var effects = RoundTrip(new EffectPresetInfoMessage { EffectPresets = new List<EffectPresetInfo> { info } });
            Assert.Equal(KnobPosition.Two, effects.EffectPresets[0].KnobType);
            Assert.Equal("Wet", effects.EffectPresets[0].Name);
            Assert.Equal(4321, effects.EffectPresets[0].FxModules[0].Parameters[2].ParameterValue);

            Assert.Equal(7, RoundTrip(new UsbGainMessage { UsbGain = 7 }).UsbGain);
            Assert.True(RoundTrip(new SDCardStatusMessage { IsMounted = true }).IsMounted);
            Assert.Equal(0.5, RoundTrip(new BandTrackDownloadProgressMessage { Progress = 0.5 }).Progress);
            Assert.True(RoundTrip(new ImportFromPresetOnUIMessage { ImportBandSettings = true }).ImportBandSettings);
        }
    }
}
