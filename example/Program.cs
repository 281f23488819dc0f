/*
 * Runs from the command line in a fixed order: it loads the FX database and rules from the
 * executable's folder before building any Preset, picks a preset by file path or product name,
 * prints it, and then visits each amp that DeviceLocator reports. Each amp is started, optionally
 * handed to UseAmp, and stopped again. UseAmp sends, saves, syncs and loads one slot, and it waits
 * between steps with WaitFor, which polls for at most about five seconds and returns quietly on
 * timeout. Exit code 1 means no file or product matched; otherwise the exit code is 0.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Jalvavik.Fuse.DevComms;
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.Example
{
    /// <summary>
    /// Starts the FUSE core as the FUSE program does: loads the FX database and rules, opens a preset
    /// (a .fuse file, or the default preset of a product named on the command line) and prints it, then finds the amps.
    /// With a slot number after the preset, it sends the preset to each amp, saves it to that slot, syncs and prints
    /// the presets that arrive, loads the slot and prints the current preset.
    /// Usage: Jalvavik.Fuse.Example.exe [preset.fuse | product] [slot]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            Preset.CreateFxDbInstance(File.ReadAllText(Path.Combine(folder, "FxDb.xml")));
            Preset.CreateFxRulesInstance(File.ReadAllText(Path.Combine(folder, "FxRules.xml")));

            // With no arguments the product "Mustang" is used. An existing file wins over a
            // product name, so a file called "Bronco" in the working directory is read as a
            // preset.
            string name = args.Length > 0 ? args[0] : "Mustang";
            Preset preset;
            if (File.Exists(name))
            {
                preset = new Preset(Path.GetFullPath(name));
            }
            else
            {
                // The list leaves out MissingCapabilities, so an empty argument cannot match its
                // empty DeviceName. The comparison ignores case, so "mustang v2" finds Mustang V2.
                PresetCapabilities capabilities = new[]
                {
                    PresetCapabilities.GdecCapabilities, PresetCapabilities.MustangV1Capabilities, PresetCapabilities.MustangV2Capabilities,
                    PresetCapabilities.MustangFloorCapabilities, PresetCapabilities.MustangFloorV2Capabilities, PresetCapabilities.BroncoCapabilities,
                    PresetCapabilities.SuperChampCapabilities, PresetCapabilities.PassportMiniCapabilities
                }.FirstOrDefault(c => string.Equals(c.DeviceName, name, StringComparison.OrdinalIgnoreCase));
                if (capabilities == null)
                {
                    Console.Error.WriteLine("No preset file or product named '{0}'.", name);
                    return 1;
                }
                preset = new Preset(capabilities);
            }

            Print(preset);

            foreach (IDevice device in DeviceLocator.Instance.GetAvailableDevices())
            {
                device.StartProcessing();
                if (device.OperationalMode == ConnectionState.AudioHID)
                {
                    // Only AudioHID amps are waited on; after about five seconds the loop goes on
                    // and prints whatever version is set.
                    WaitFor(() => device.FirmwareVersion != string.Empty);
                }
                Console.WriteLine("Amp: {0}, mode {1}, firmware {2}", device.Name, device.OperationalMode, device.FirmwareVersion);
                byte slot;
                // The slot must parse as a byte, so "300" or "x" is skipped without a message, and
                // only AudioHID amps get the preset.
                if (args.Length > 1 && byte.TryParse(args[1], out slot) && device.OperationalMode == ConnectionState.AudioHID)
                {
                    UseAmp(device, preset, slot);
                }
                // Every device started above is stopped here, whether or not a slot was used.
                device.StopProcessing();
            }
            return 0;
        }

        private static void UseAmp(IDevice device, Preset preset, byte slot)
        {
            Preset current = null;
            device.PresetListItemArrived += (s, e) => Console.WriteLine("Stored in slot {0}: '{1}'", e.Preset.PresetNumber, e.Preset.FuseModule.Name);
            // The handler writes into the local current, which is how the load result reaches the
            // check further down.
            device.CurrentPresetArrived += (s, e) => current = e.CurrentPreset;

            // PresetNumber is set before sending, so the sent preset already carries the target
            // slot.
            preset.PresetNumber = slot;
            device.SendPreset(preset);
            device.SavePresetToAmp(preset, preset.FuseModule.Name, slot);
            Console.WriteLine("Sent '{0}' and saved it to slot {1}", preset.FuseModule.Name, slot);
            // Waits until the outgoing queue is empty and no ack is pending, so the save finishes
            // before the sync request is sent.
            WaitFor(() => device.FuseToAmpQueueLength() == 0 && !device.WaitingForAck);

            device.sendSynchRequest();
            WaitFor(() => device.InitialSyncComplete);

            // Clears anything that arrived during the sync, so the check below sees only the reply
            // to LoadPreset.
            current = null;
            device.LoadPreset(slot);
            WaitFor(() => current != null);
            // WaitFor also returns on timeout, so the result has to be checked again here.
            if (current == null)
            {
                Console.Error.WriteLine("Loaded slot {0}, but the amp sent no current preset.", slot);
                return;
            }
            Console.Write("Loaded slot {0}, current ", slot);
            Print(current);
        }

        private static void WaitFor(Func<bool> condition)
        {
            // At most 500 checks with 10 ms sleeps, about five seconds in total. A condition that
            // is already true returns at once without sleeping.
            for (int i = 0; i < 500 && !condition(); i++)
            {
                Thread.Sleep(10);
            }
        }

        private static void Print(Preset preset)
        {
            Console.WriteLine("Preset '{0}' for {1}", preset.FuseModule.Name, preset.Capabilities.DeviceName);
            // The amp module is printed first, then the FX modules in their order.
            foreach (FXModule module in new[] { preset.AmpModule }.Concat(preset.FxModules))
            {
                // FxId 0 marks an empty module slot, so no module name is printed for it.
                Console.WriteLine("  {0}: {1}", module.FxDbType, module.FxId == 0 ? "(empty)" : module.Name);
                // Only the first NumberOfParameters entries are printed, even if the list holds
                // more.
                foreach (FxParameter parameter in module.Parameters.Take(module.NumberOfParameters))
                {
                    Console.WriteLine("    {0}", parameter.AsDisplayString());
                }
            }
        }
    }
}
