/*
 * Compares files byte by byte and finds the executable's folder. Both comparisons read whole files
 * into memory, so a missing file throws from File.ReadAllBytes.
 */
using System.IO;
using System.Linq;
using System.Reflection;

namespace CalreTec.Extensions
{
    public static class FileExtensions
    {
        public static bool CompareFiles(string fileName1, string fileName2)
        {
            return CompareFileToArray(fileName1, File.ReadAllBytes(fileName2));
        }

        public static bool CompareFileToArray(string fileName, byte[] data)
        {
            return File.ReadAllBytes(fileName).SequenceEqual(data);
        }

        /// <summary>
        /// Folder of the program's executable.
        /// </summary>
        public static string GetExecutablePath()
        {
            // Falls back to the executing assembly when GetEntryAssembly returns null.
            return Path.GetDirectoryName((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location);
        }
    }
}
