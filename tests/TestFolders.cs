using System;
using System.IO;
using Jalvavik.Fuse.PresetLib;
using Jalvavik.Fuse.SoldaTor;

namespace Jalvavik.Fuse.Tests
{
    /// <summary>Points the FUSE documents folder at a fresh temporary folder and loads the shipped FX database, once for all tests.</summary>
    public static class TestFolders
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "fuse-tests-" + Path.GetRandomFileName());

        static TestFolders()
        {
            GlobalStrings.FuseDocumentsPath = Root;
            Preset.CreateFxDbInstance(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FxDb.xml")));
            Preset.CreateFxRulesInstance(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FxRules.xml")));
        }

        public static string NewFile(string name)
        {
            string folder = Path.Combine(Root, Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }
    }
}
