using System.IO;
using System.Reflection;

namespace CalreTec.Extensions
{
    public static class AssemblyExtensions
    {
        /// <summary>
        /// Writes the embedded resource to the file, replacing it. A missing resource throws FileNotFoundException.
        /// </summary>
        public static void ExtractEmbeddedResourceToFile(this Assembly assembly, string resourceName, string fileName)
        {
            using (var resource = assembly.GetManifestResourceStream(resourceName))
            {
                if (resource == null)
                    throw new FileNotFoundException("Embedded resource not found: " + resourceName, resourceName);
                using (var file = File.Create(fileName))
                    resource.CopyTo(file);
            }
        }
    }
}
