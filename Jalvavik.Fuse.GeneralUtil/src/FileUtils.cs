using System.IO;
using System.Linq;

namespace Jalvavik.Fuse.GeneralUtil
{
    /// <summary>
    ///     Reusable methods for operating with file paths
    /// </summary>
    public static class FileUtils
    {
        /// <summary>
        ///     Removes every character that is not valid in a file name.
        /// </summary>
        /// <param name="fileName">File name or path to cleanse</param>
        /// <returns>Remove all invalid file system chars from a file name and path</returns>
        public static string RemoveInvalidFileNameCharacters(string fileName)
        {
            // Path separators are invalid file name characters, so a path is flattened: "a/b.txt"
            // becomes "ab.txt". The invalid set depends on the platform.
            return Path.GetInvalidFileNameChars().Aggregate(fileName, (r, c) => r.Replace(c.ToString(), ""));
        }
    }
}
