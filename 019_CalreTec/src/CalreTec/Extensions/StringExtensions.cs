using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace CalreTec.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// True when the path holds an environment variable such as %TEMP%.
        /// </summary>
        public static bool IsEnvironmentVaribalesPath(this string path)
        {
            return path != null && Regex.IsMatch(path, "%[^%]+%");
        }

        public static bool IsValidFilePath(this string path)
        {
            return path.IsValidFilePath(out _, out _);
        }

        public static bool IsValidFilePath(this string path, out string resolvedPath)
        {
            return path.IsValidFilePath(out resolvedPath, out _);
        }

        /// <summary>
        /// Expands environment variables and resolves the full path; false (with the reason) when the result
        /// is no well-formed file path.
        /// </summary>
        public static bool IsValidFilePath(this string path, out string resolvedPath, out Exception error)
        {
            resolvedPath = null;
            error = null;
            try
            {
                var fullPath = Path.GetFullPath(Environment.ExpandEnvironmentVariables(path));
                var fileName = Path.GetFileName(fullPath);
                if (string.IsNullOrEmpty(fileName) || fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                    throw new ArgumentException("Not a file path: " + path);
                resolvedPath = fullPath;
                return true;
            }
            catch (Exception e)
            {
                error = e;
                return false;
            }
        }

        public static string CleanStringOfNonDigits(this string value)
        {
            return new string(value.Where(char.IsDigit).ToArray());
        }
    }
}
