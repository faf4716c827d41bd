/*
 * Reports whether update KB2468871 is marked installed in HKLM, for either the .NET Framework 4
 * Extended or the Client Profile entry. The Extended entry is checked first and the Client Profile
 * one only as a fallback, so true means at least one of them has ThisVersionInstalled set to Y.
 */
namespace CalreTec.Windows
{
  using System;
  using Microsoft.Win32;

  public static class Prerequests
  {
    public static bool CheckForPrerequests()
    {
      string fwExtendedKB;
      string fwClientProfileKB;
      var isFnished = false;

      // On 64-bit Windows both keys are looked up under Wow6432Node, the 32-bit registry view.
      if (Environment.Is64BitOperatingSystem)
      {
        fwExtendedKB = @"SOFTWARE\Wow6432Node\Microsoft\Updates\Microsoft .NET Framework 4 Extended\KB2468871";
        fwClientProfileKB = @"SOFTWARE\Wow6432Node\Microsoft\Updates\Microsoft .NET Framework 4 Client Profile\KB2468871";
      }
      else
      {
        fwExtendedKB = @"SOFTWARE\Microsoft\Updates\Microsoft .NET Framework 4 Extended\KB2468871";
        fwClientProfileKB = @"SOFTWARE\Microsoft\Updates\Microsoft .NET Framework 4 Client Profile\KB2468871";
      }

      using (var rk = Registry.LocalMachine.OpenSubKey(fwExtendedKB))
      {
        if (rk != null)
        {
          var result = rk.GetValue("ThisVersionInstalled");

          // A missing or non-string value makes this false, so it counts as not installed.
          if ("Y".Equals(result))
          {
            isFnished = true;
          }
        }
      }

      // Skipped once the Extended entry already reported the update.
      if (!isFnished)
      {
        using (var rk = Registry.LocalMachine.OpenSubKey(fwClientProfileKB))
        {
          if (rk != null)
          {
            var result = rk.GetValue("ThisVersionInstalled");

            if ("Y".Equals(result))
            {
              isFnished = true;
            }
          }
        }
      }

      return isFnished;
    }

    public static string GetPrerequestsString()
    {
      // Returns the same update identifier that the key paths above check.
      return $"{"KB2468871"}";
    }
  }
}
