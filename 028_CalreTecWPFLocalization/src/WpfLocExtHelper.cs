/*
 * Keeps a list of dictionary prefixes, one per registered assembly, and looks up a key by trying
 * each prefix in order of registration. It returns the first non-null translation, or null when
 * none matches.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
namespace CalreTec.WPF.Localization
{
  public static class WpfLocExtHelper
  {
    private static readonly List<string> _dictionaryNameList;
    public static IEnumerable<string> DictionaryNameList => _dictionaryNameList;
    static WpfLocExtHelper()
    {
      _dictionaryNameList = new List<string>();
    }
    public static void AddAssembly(Assembly assembly)
    {
      // Keeps only the assembly name before the first comma, so an assembly named Foo gives
      // "Foo:Strings".
      string targetString = assembly.FullName.Split(',')[0] + ":Strings";
      // Skipping duplicates stops the same dictionary from being searched twice.
      if (_dictionaryNameList.Contains(targetString))
        return;
      _dictionaryNameList.Add(targetString);
    }
    public static string GetUiString(this string key)
    {
      return GetUiString(key, CultureInfo.CurrentUICulture);
    }
    public static string GetUiEnglishString(string key)
    {
      return GetUiString(key, new CultureInfo("en-US"));
    }
    public static string GetUiString(string key, CultureInfo targetCulture)
    {
      foreach (var dictionaryName in _dictionaryNameList)
      {
        // Builds keys such as "Foo:Strings:key". When two assemblies share a key, the one
        // registered first wins.
        string wholeKey = dictionaryName + ":" + key;
        var result = WpfLocalizationExtensionHelper.GetUiString(wholeKey, targetCulture);
        if (result != null)
          return result;
      }
      // Reached when no assembly has been added or no dictionary resolves the key.
      return null;
    }
  }
}
