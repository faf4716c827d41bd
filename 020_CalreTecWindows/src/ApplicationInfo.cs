namespace CalreTec.Windows
{
  using System;
  using Microsoft.Win32;

  public class ApplicationInfo
  {
    /// <summary>
    /// Gets the application unique id.
    /// </summary>
    /// <param name="companyName">Name of the company.</param>
    /// <param name="productName">Name of the product.</param>
    /// <param name="type">The type of the installation. PerUser/PerMachine.</param>
    /// <returns>Returns the ID as string.</returns>
    /// <exception cref="System.Exception">Can't get ID.  The registry key dosn't exist.</exception>
    public static string GetApplicationUniqueId(string companyName, string productName, InstallationType type)
    {
      // The subkey is opened read-only here, so reading the ID needs only read access to it.
      var registryApplicationInfo = type == InstallationType.PerUser ?
        Registry.CurrentUser.OpenSubKey($@"SOFTWARE\{companyName}\{productName}", false) :
        Registry.LocalMachine.OpenSubKey($@"SOFTWARE\{companyName}\{productName}", false);

      // The key must already exist; neither method ever creates it.
      if (registryApplicationInfo == null) throw new Exception("Can't get ID.  The registry key dosn't exist");

      // Yields null when the key exists but has no ID value, so callers must handle a null ID.
      return (string)registryApplicationInfo.GetValue("ID");
    }

    /// <summary>
    /// Sets the unique id.
    /// </summary>
    /// <param name="companyName">Name of the company.</param>
    /// <param name="productName">Name of the product.</param>
    /// <param name="type">The type of the installation. PerUser/PerMachine.</param>
    /// <returns>Returns the ID as string.</returns>
    /// <exception cref="System.Exception">Can't set the ID.  The registry key dosn't exist.   Failed set the ID.</exception>
    public static string SetApplicationUniqueId(string companyName, string productName, InstallationType type)
    {
      var registryApplicationInfo = type == InstallationType.PerUser ?
        Registry.CurrentUser.OpenSubKey($@"SOFTWARE\{companyName}\{productName}", true) :
        Registry.LocalMachine.OpenSubKey($@"SOFTWARE\{companyName}\{productName}", true);

      if (registryApplicationInfo == null) throw new Exception("Can't set the ID.  The registry key dosn't exist.");

      // Each call overwrites any existing ID with a fresh GUID, so calling this twice changes the
      // installation's identity.
      string id = Guid.NewGuid().ToString();
      registryApplicationInfo.SetValue("ID", id);

      // Reading the value back confirms the write took effect before the ID is returned.
      if (id != (string)registryApplicationInfo.GetValue("ID")) throw new Exception("Failed set the ID.");

      return id;
    }

    public enum InstallationType
    {
      PerUser,
      PerMachine
    }
  }
}
