using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Jalvavik.Fuse.DevComms;
using Jalvavik.Fuse.DevComms.Messages;
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.PresetLib;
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
            // If more than one device is found, SingleOrDefault throws; if none is found, it gives
            // null.
            return DeviceLocator.Instance.GetAvailableDevices(api).SingleOrDefault();
        }

        /// <summary>
        /// Unlike the example's WaitFor, this one fails the test when the condition is still false
        /// after about 5 s.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 500 && !condition(); i++)
                Thread.Sleep(10);
            Assert.True(condition());
        }

        [Fact]
        public void TheAmpIsFoundAsItsDeviceClassAndLearnsItsFirmwareVersion()
        {
            // Both lookup paths must yield the same device class and firmware version.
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

            IDevice floor = Find(0x12, "USB_LIBRARY");
            Assert.IsType<MustangFloorDevice>(floor);
            floor.StartProcessing();
            floor.StopProcessing();
            Assert.Null(Find(0x99));
        }
        [Fact]
        public void ABootModeAmpNeedsAnUpdateAndAnUpdateRunCompletesWithProgress()
        {
            IDevice device = Find(0x17);
            bool needsUpdate = false, completed = false;
            var progress = new List<decimal>();
            device.NeedFirmwareUpdate += (s, e) => needsUpdate = true;
            device.FirmwareUpdateCompleted += (s, e) => completed = true;
            // The sender carries the finished fraction of the queue, so three queued messages
            // report 1/3, 2/3 and 1.
            device.MessageQueueProgressChanged += (s, e) => progress.Add((decimal)s);
            device.StartProcessing();
            device.sendSynchRequest();
            // No wait is needed here, because the boot-mode answer raises NeedFirmwareUpdate
            // before sendSynchRequest returns.
            Assert.True(needsUpdate);

            device.SetFirmwareProcessBeginningState();
            Assert.Equal(FirmwareUpdateState.UploadingUpdateFile, device.CurrentFirmwareUpdateState);
            device.QueueMessage(new MustangUpdateStartMessage());
            device.QueueMessage(new MustangUpdateDataMessage());
            device.QueueMessage(new MustangUpdateEndMessage());
            WaitFor(() => completed);
            device.StopProcessing();
            Assert.Equal(new[] { 1m / 3, 2m / 3, 1m }, progress);
            Assert.Equal(FirmwareUpdateState.WaitingForUserAmpOperations, device.CurrentFirmwareUpdateState);
            ((BaseDevice)device).CurrentFirmwareUpdateState = FirmwareUpdateState.NotUpdatingFirmware;
        }
        [Fact]
        public void TheExampleGoesOnWhenNoCurrentPresetArrives()
        {
            Environment.SetEnvironmentVariable("JALVAVIK_AMP_PID", "0x16");
            // "Mustang V2" is not a file, so it is looked up as a product name. Main must still
            // return 0 after its wait for the current preset runs out.
            Assert.Equal(0, Example.Program.Main(new[] { "Mustang V2", "150" })); // the stand-in amp has no slot 150
        }

        private class Recorder : ICommunicationLayer
        {
            public string SerialNumber { get { return "TEST"; } }
            public void Init(int interfaceId, DevComms.CommunicationLayer.UsbCommunicationMode writerMode) { }
            public bool SendData(byte[] data) { return true; }
            public event EventHandler<DevComms.Events.DataEventArgs> DataReceived = delegate { };
            public void Push(params byte[] start)
            {
                // Pushed bytes are padded with zeros to one 64-byte report; more than 64 bytes
                // makes CopyTo throw.
                var packet = new byte[64];
                start.CopyTo(packet, 0);
                DataReceived(this, new DevComms.Events.DataEventArgs(packet));
            }
            public event EventHandler Disconnected = delegate { };
            public void Start() { }
            public void Stop() { }
            public void Dispose() { }
        }

        /// <summary>Takes what the device queued for the amp, as "id" or "id:data type:control id" for preset data.</summary>
        private static List<string> Written(BaseDevice device)
        {
            var written = new List<string>();
            // The queue is drained, so every call reports only what was queued since the previous
            // call.
            while (device.FuseToAmpQueue.Count > 0)
            {
                byte[] packet = ((MessageReportCommunication)device.FuseToAmpQueue.Dequeue()).CommunicationMessage;
                // In a 0x1C packet, byte 2 is the data type and byte 3 is the control id.
                written.Add(packet[0] == 0x1C ? string.Format("1C:{0}:{1}", (PresetDataType)packet[2], (ControlID)packet[3]) : packet[0].ToString("X2"));
                Last = packet;
            }
            return written;
        }

        /// <summary>
        /// This keeps the last packet drained by Written, so tests can check its bytes. It is
        /// shared by all tests in the class.
        /// </summary>
        private static byte[] Last;

        [Fact]
        public void PresetsGoOutInThePacketsOfTheMessageClasses()
        {
            var device = new MustangFloorDevice(new Recorder(), 0x12);
            // The device queues one 0x1A packet as soon as it is built.
            Assert.Equal(new[] { "1A" }, Written(device));

            var preset = new Preset(PresetCapabilities.MustangFloorCapabilities) { PresetNumber = 3 };
            preset.FuseModule.Name = "Lead";
            device.SendPreset(preset);
            List<string> written = Written(device);
            // The first 11 packets are 08, then one 1C per module with ExpPedal twice, then
            // Complete, then 15. After that come only 16 packets, and the last packet is 17.
            Assert.Equal(new[] { "08", "1C:Amp:Nil", "1C:Stomp:Nil", "1C:Mod:Nil", "1C:Delay:Nil", "1C:Reverb:Nil", "1C:ExpPedal:Nil",
                "1C:ExpPedal:Nil", "1C:DataFxLoop:Nil", "1C:Complete:Nil", "15" }, written.Take(11));
            Assert.Equal("17", written.Last());
            Assert.All(written.Skip(11).Take(written.Count - 12), w => Assert.Equal("16", w));

            device.SavePresetToAmp(preset, "Lead", 3);
            Assert.Equal(new[] { "09" }, Written(device));
            // The save layout is 09, C3, slot, 0, and the name from byte 4 onward.
            Assert.Equal(new byte[] { 0x09, 0xC3, 3, 0, (byte)'L' }, Last.Take(5));
            device.SavePresetToAmp(preset, "Ля", 3);
            Written(device);
            // Each non-ASCII character goes out as one '?', and the name ends with a 0 byte.
            Assert.Equal(new byte[] { (byte)'?', (byte)'?', 0 }, Last.Skip(4).Take(3));
            device.SendBandTrack(new BandModule { BandFileName = "Песня.mp3" });
            byte[] path = ((MessageReportCommunication)device.FuseToAmpQueue.Dequeue()).CommunicationMessage;
            Assert.Equal("?????.mp3", new BandTrackFilePathMessage(path).FileNameSegment);
            Written(device);
            var info = new PresetInfoMessage { Name = "Crunchy" };
            var data = new PresetDataMessage { Name = "Crunchy" };
            info.Name = data.Name = "Ля";
            Assert.Equal("??", info.Name);
            Assert.Equal("??", data.Name);
            device.LoadPreset(3);
            Assert.Equal(new[] { "13" }, Written(device));
            // LoadPreset puts the slot number in byte 2.
            Assert.Equal(3, Last[2]);
            device.SendFxModule(new FXModule(preset.Capabilities, FxDbDocFxTypes.DELAY, 0x16), true);
            Assert.Equal(new[] { "1C:Delay:Nil", "1C:Complete:Nil" }, Written(device));

            var chorus = new FXModule(preset.Capabilities, FxDbDocFxTypes.MODULATION, 0x12);
            device.SaveFxPresetToAmp(new List<FXModule> { chorus }, 2, "Wobble");
            // The floor amp files effect presets under PresetKnob1, while the Mini at 639 uses
            // FixedFX for the same call.
            Assert.Equal(new[] { "1C:Name:PresetKnob1", "1C:Mod:PresetKnob1", "1C:Complete:PresetKnob1" }, Written(device));

            var mini = new MustangMiniDevice(new Recorder(), 16);
            Written(mini);
            mini.SaveFxPresetToAmp(new List<FXModule> { chorus }, 2, "Wobble");
            Assert.Equal(new[] { "1C:Name:FixedFX", "1C:Mod:FixedFX", "1C:Complete:FixedFX" }, Written(mini));

            string backup = TestFolders.NewFile("Presets");
            System.IO.Directory.CreateDirectory(backup);
            preset.WriteToFile(System.IO.Path.Combine(backup, "05_Lead.fuse"));
            var plain = new Mustang345V2Device(new Recorder(), 0x16);
            Written(plain);
            plain.SendRestore(backup);
            written = Written(plain);
            Assert.Equal("14", written.First());
            Assert.Equal(new[] { "08", "1C:Amp:Nil" }, written.Skip(1).Take(2));
            // A restore is framed by 14 packets, and each file is sent like a preset and then
            // followed by its 09 save.
            Assert.Equal(new[] { "1C:Complete:Nil", "09", "14" }, written.Skip(written.Count - 3));
        }
        [Fact]
        public void PresetsSavedOnTheAmpComeBackFromASyncAndALoad()
        {
            IDevice device = Find(0x16);
            var listed = new List<Preset>();
            var current = new List<Preset>();
            var knobs = new List<KnobListItemReceivedMessage>();
            var effectPresets = new List<Messages.EffectsKnobs.EffectPresetInfo>();
            device.PresetListItemArrived += (s, e) => listed.Add(e.Preset);
            device.CurrentPresetArrived += (s, e) => current.Add(e.CurrentPreset);
            device.KnobListItemReceived += (s, e) => knobs.Add(e.Message);
            device.UpdateFXPresetItem += (s, e) => effectPresets.Add(e.FXPreset);
            device.StartProcessing();

            var preset = new Preset(PresetCapabilities.MustangV2Capabilities) { PresetNumber = 7 };
            preset.FuseModule.Name = "Crunch";
            preset.AmpModule = new FXModule(preset.Capabilities, FxDbDocFxTypes.AMPLIFIER, 0x64);
            preset.SetFxParameter(FxDbDocFxTypes.AMPLIFIER, 1, 0xC000);
            preset.DlyModule = new FXModule(preset.Capabilities, FxDbDocFxTypes.DELAY, 0x16, 2);
            device.SendPreset(preset);
            device.SavePresetToAmp(preset, "Crunch", 7);
            device.SaveFxPresetToAmp(new List<FXModule> { new FXModule(preset.Capabilities, FxDbDocFxTypes.MODULATION, 0x12) }, 4, "Wobble");
            WaitFor(() => device.FuseToAmpQueueLength() == 0 && !device.WaitingForAck);

            device.sendSynchRequest();
            WaitFor(() => device.InitialSyncComplete);
            Assert.False(device.IsInSyncMode);
            Preset stored = listed.Single(p => p.PresetNumber == 7);
            Assert.Equal("Crunch", stored.FuseModule.Name);
            Assert.Equal(0x64, stored.AmpModule.FxId);
            Assert.Equal(0xC000, stored.AmpModule.Parameters[1].ParameterValue);
            Assert.Equal(0x16, stored.DlyModule.FxId);
            Assert.Equal(2, stored.DlyModule.ModulePosition);
            Assert.Equal(KnobPosition.KStart, knobs.Single().PositionIndex);
            Assert.Equal("Wobble", effectPresets.Single().Name);
            Assert.Equal(0x12, effectPresets.Single().FxModules.Single().FxId);

            // This is cleared so that only the preset sent for LoadPreset is counted.
            current.Clear();
            device.LoadPreset(7);
            WaitFor(() => current.Count == 1);
            Assert.Equal("Crunch", current[0].FuseModule.Name);
            Assert.Equal(0x64, current[0].AmpModule.FxId);

            listed.Clear();
            device.sendSynchRequest();
            // A second sync raises CurrentPresetArrived once more and lists slot 7 exactly once
            // again.
            WaitFor(() => current.Count == 2);
            Assert.Single(listed, p => p.PresetNumber == 7);
            device.StopProcessing();
        }
        [Fact]
        public void ARestoredBackupLeavesItsPresetsInTheAmpsSlots()
        {
            string backup = TestFolders.NewFile("Presets");
            System.IO.Directory.CreateDirectory(backup);
            foreach (var slot in new[] { new { Number = (byte)3, Name = "Clean" }, new { Number = (byte)4, Name = "Lead" } })
            {
                var preset = new Preset(PresetCapabilities.MustangV2Capabilities) { PresetNumber = slot.Number };
                preset.ModModule = new FXModule(preset.Capabilities, FxDbDocFxTypes.MODULATION, 0x12, 1);
                // Backup files are named as a two-digit slot, an underscore and the name, for
                // example "03_Clean.fuse".
                preset.WriteToFile(System.IO.Path.Combine(backup, slot.Number.ToString("D2") + "_" + slot.Name + ".fuse"));
            }
            // a backup file renamed by hand still goes to the slot of its number
            System.IO.File.Move(System.IO.Path.Combine(backup, "04_Lead.fuse"), System.IO.Path.Combine(backup, "04_Solo.fuse"));

            IDevice device = Find(0x16);
            var listed = new List<Preset>();
            device.PresetListItemArrived += (s, e) => listed.Add(e.Preset);
            device.StartProcessing();
            device.SendRestore(backup);
            WaitFor(() => device.FuseToAmpQueueLength() == 0 && !device.WaitingForAck);
            device.sendSynchRequest();
            WaitFor(() => device.InitialSyncComplete);
            device.StopProcessing();
            Assert.Equal("Clean", listed.Single(p => p.PresetNumber == 3).FuseModule.Name);
            // The name comes from the file's contents, so the renamed "04_Solo.fuse" still arrives
            // as "Lead".
            Assert.Equal("Lead", listed.Single(p => p.PresetNumber == 4).FuseModule.Name);
            Assert.Equal(0x12, listed.Single(p => p.PresetNumber == 4).ModModule.FxId);
        }
        [Fact]
        public void AmpPacketsOutsideASyncRaiseTheirOwnEvents()
        {
            var amp = new Recorder();
            var device = new Mustang345V2Device(amp, 0x16);
            bool failed = false, settings = false, saved = false, writable = false;
            var updated = new List<Preset>();
            device.FirmwareUpdateFailed += (s, e) => failed = true;
            device.SystemSettingsReceived += (s, e) => settings = true;
            device.AmpSaveReceived += (s, e) => saved = true;
            device.UpdatePresetItem += (s, e) => updated.Add(e.CurrentPreset);
            device.DriveStatusReceived += (s, e) => writable = e.Message.IsWritable;
            device.StartProcessing();

            amp.Push(0x18, 0xC1, 0, 0, 0, 0, 0, 0, 0, 0, 0x10, 0); // 256 GiB in all, writable
            WaitFor(() => writable);

            // Outside a sync, System and Save packets raise their own events. A later 08 packet,
            // whose byte 3 is the slot and byte 4 onward is the name, followed by Complete gives
            // one UpdatePresetItem.
            amp.Push(0x1C, 0xC1, (byte)PresetDataType.System);
            amp.Push(0x1C, 0xC1, (byte)PresetDataType.Save);
            amp.Push(0x1C, 0xC1, (byte)PresetDataType.Complete);
            amp.Push(0x08, 0xC1, 0, 9, (byte)'A');
            amp.Push(0x1C, 0xC1, (byte)PresetDataType.Complete);
            WaitFor(() => updated.Count == 1);
            Assert.Equal(9, updated[0].PresetNumber);
            Assert.Equal("A", updated[0].FuseModule.Name);
            Assert.True(settings && saved);

            device.SetFirmwareProcessBeginningState();
            // A Failed status in a 0x00 packet counts as an update failure only after
            // SetFirmwareProcessBeginningState.
            amp.Push(0x00, 0xC1, 0x03, (byte)HIDResponseStatus.Failed);
            WaitFor(() => failed);
            Assert.Equal(FirmwareUpdateState.FirmwareUpdateFailed, device.CurrentFirmwareUpdateState);
            device.CurrentFirmwareUpdateState = FirmwareUpdateState.NotUpdatingFirmware;
            device.StopProcessing();
        }
    }
}
