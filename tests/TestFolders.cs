using System.IO;
using Jalvavik.Fuse.SoldaTor;

namespace Jalvavik.Fuse.Tests
{
    /// <summary>Points the FUSE documents folder at a fresh temporary folder, once for all tests.</summary>
    public static class TestFolders
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "fuse-tests-" + Path.GetRandomFileName());

        static TestFolders()
        {
            GlobalStrings.FuseDocumentsPath = Root;
        }
    }
}
