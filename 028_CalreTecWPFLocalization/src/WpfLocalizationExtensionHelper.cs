/*
 * Resolves a key through LocExtension in the requested culture. If that fails, it resolves the key
 * again without a culture argument.
 */
using System.Globalization;
using WPFLocalizeExtension.Extensions;
namespace CalreTec.WPF.Localization
{
  public class WpfLocalizationExtensionHelper
  {
    public static string GetUiString(string key)
    {
      var loc = new LocExtension(key);
      loc.ResolveLocalizedValue(out string result);
      return result;
    }

    public static string GetUiString(string key, CultureInfo targetCulture)
    {
      var loc = new LocExtension(key);
      if (!loc.ResolveLocalizedValue(out string result, targetCulture))
        loc.ResolveLocalizedValue(out result);
      return result;
    }
  }
}
