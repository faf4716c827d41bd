// Stand-in for the WPFLocalizeExtension package (not served here): resolves a key of the form
// "Assembly:Dictionary:Key" from the embedded "<...>.Dictionary.resources" of that assembly, for
// the asked culture or the dictionary's current one, falling back to the neutral resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using WPFLocalizeExtension.Engine;

namespace WPFLocalizeExtension.Extensions
{
    public class LocExtension
    {
        private static readonly Dictionary<string, ResourceManager> Managers = new Dictionary<string, ResourceManager>();
        private readonly string _key;

        public LocExtension(string key)
        {
            _key = key;
        }

        public bool ResolveLocalizedValue(out string resolvedValue)
        {
            return ResolveLocalizedValue(out resolvedValue, LocalizeDictionary.Instance.Culture);
        }

        public bool ResolveLocalizedValue(out string resolvedValue, CultureInfo targetCulture)
        {
            var parts = _key.Split(':');
            // A key without exactly three colon-separated parts resolves to nothing in this stub,
            // unlike WPFLocalizeExtension, which fills a missing assembly or dictionary from its
            // defaults.
            resolvedValue = parts.Length == 3 ? GetManager(parts[0], parts[1])?.GetString(parts[2], targetCulture) : null;
            return resolvedValue != null;
        }

        private static ResourceManager GetManager(string assemblyName, string dictionary)
        {
            lock (Managers)
            {
                var id = assemblyName + ":" + dictionary;
                if (!Managers.TryGetValue(id, out var manager))
                {
                    var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName)
                                   ?? Assembly.Load(assemblyName);
                    var resource = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith("." + dictionary + ".resources"));
                    manager = resource == null ? null : new ResourceManager(resource.Substring(0, resource.Length - ".resources".Length), assembly);
                    Managers[id] = manager;
                }
                return manager;
            }
        }
    }
}
