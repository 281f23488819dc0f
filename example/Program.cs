using System;
using System.IO;
using System.Linq;
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.Example
{
    /// <summary>
    /// Starts the FUSE core as the FUSE program does: loads the FX database and rules, then opens a preset
    /// (a .fuse file, or the default preset of a product named on the command line) and prints it.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            Preset.CreateFxDbInstance(File.ReadAllText(Path.Combine(folder, "FxDb.xml")));
            Preset.CreateFxRulesInstance(File.ReadAllText(Path.Combine(folder, "FxRules.xml")));

            string name = args.Length > 0 ? args[0] : "Mustang";
            Preset preset;
            if (File.Exists(name))
            {
                preset = new Preset(Path.GetFullPath(name));
            }
            else
            {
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
            return 0;
        }

        private static void Print(Preset preset)
        {
            Console.WriteLine("Preset '{0}' for {1}", preset.FuseModule.Name, preset.Capabilities.DeviceName);
            foreach (FXModule module in new[] { preset.AmpModule }.Concat(preset.FxModules))
            {
                Console.WriteLine("  {0}: {1}", module.FxDbType, module.FxId == 0 ? "(empty)" : module.Name);
                foreach (FxParameter parameter in module.Parameters.Take(module.NumberOfParameters))
                {
                    Console.WriteLine("    {0}", parameter.AsDisplayString());
                }
            }
        }
    }
}
