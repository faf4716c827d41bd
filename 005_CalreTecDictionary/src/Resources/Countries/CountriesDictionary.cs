/*
 * Builds localized country entries by pairing a culture's resource strings, sorted by key, with
 * records read once from an embedded JSON file at the same position. The static constructor loads
 * the JSON. GetCountries keeps the result for the last requested culture under a lock and returns
 * a new array copy on every call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using CalreTec.Localization;
using Newtonsoft.Json;

namespace CalreTec.Dictionary.Resources.Countries
{
    public static class CountriesDictionary
    {
        /// <summary>
        /// Manifest resource name; the static constructor throws if the assembly has no resource
        /// with this name.
        /// </summary>
        private const string Path = "CalreTec.Dictionary.Resources.Countries.Countries.json";
        private static readonly object LockObject = new object();
        /// <summary>
        /// Culture whose names fill _regionInfos; it is null until the first call, so the first
        /// call always builds the list.
        /// </summary>
        private static CultureInfo _cultureInfo;
        private static readonly List<CRegionInfo> RegionInfosFromJson;
        private static List<CRegionInfo> _regionInfos = new List<CRegionInfo>();

        static CountriesDictionary()
        {
            var resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(Path);
            if (resourceStream != null)
            {
                using (var reader = new StreamReader(resourceStream))
                {
                    var json = reader.ReadToEnd();
                    // Order matters: entry n of this list is paired with the nth resource entry
                    // sorted by key, so both must list countries in the same order.
                    RegionInfosFromJson = JsonConvert.DeserializeObject<List<CRegionInfo>>(json);
                }
            }
            else
            {
                throw new NotImplementedException("Countries embedded resource is missing");
            }
        }

        public static CRegionInfo[] GetCountries(CultureInfo cultureInfo)
        {
            if (cultureInfo == null)
            {
                throw new ArgumentNullException(nameof(cultureInfo), "Cannot be NULL");
            }

            lock (LockObject)
            {
                // Only a repeat of the previous culture reuses the list; alternating between two
                // cultures rebuilds it on every call.
                if (Equals(cultureInfo, _cultureInfo))
                {
                    return _regionInfos.ToArray();
                }
            }

            IOrderedEnumerable<DictionaryEntry> countries;

            try
            {
                // With tryParents false, a culture lacking its own resource set gives null, and
                // OfType then throws ArgumentNullException, which is turned into
                // NotSupportedException below.
                countries = Countries.ResourceManager
                    .GetResourceSet(cultureInfo, true, false)
                    .OfType<DictionaryEntry>()
                    .OrderBy(i => i.Key);
            }
            catch (ArgumentNullException)
            {
                throw new NotSupportedException("Culture of type " + cultureInfo.DisplayName +
                                                " is not supported");
            }

            lock (LockObject)
            {
                // Replaces rather than clears the list; readers take the same lock, so none sees
                // it half filled.
                _regionInfos = new List<CRegionInfo>();
                var countryIndex = 0;
                foreach (DictionaryEntry item in countries)
                {
                    var countryName = (string)item.Value;
                    // Pairing is by position, so a resource set with more entries than the JSON
                    // list throws ArgumentOutOfRangeException here.
                    var countryInfoFromJson = RegionInfosFromJson[countryIndex++];
                    var threeLetterIsoLanguageName = cultureInfo.ThreeLetterISOLanguageName;
                    var regionInfo = new CRegionInfo(
                        countryInfoFromJson.Id,
                        countryName,
                        threeLetterIsoLanguageName,
                        countryInfoFromJson.InternationalPhoneCode,
                        countryInfoFromJson.TwoLetterISORegionName,
                        countryInfoFromJson.IsTwoLettersSupportedByWindows);
                    _regionInfos.Add(regionInfo);
                }

                _cultureInfo = cultureInfo;
                // Returns a copy, so callers cannot change the cached list.
                return _regionInfos.ToArray();
            }
        }
    }
}
