/*
 * Reads an encrypted license file and turns its device list into registration objects for device
 * monitoring. The constructor decrypts the file with AES-CBC using a key and IV from the resources
 * and parses the JSON. If the connectivity expiry has not passed, it maps each device's firmware
 * type to a USB interface GUID and BLE display name through CalreTecFirmware or, failing that,
 * CalreTecCfu. Failures are logged rather than thrown, and Classes is set in finally, so it is
 * empty for a missing, unreadable or expired license and never null.
 */
using CalreTec.Cryptography;
using CalreTec.DeviceDetector.RegistrationAPIs;
using CalreTec.FirmwareUpgrader.Properties;
using CalreTec.Logging.ContextData;
using CalreTec.Platforms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CalreTec.FirmwareUpgrader.Types
{
    public class MonitoringClassesFromLicense : IMonitoringClassesFromLicense
    {

        public IEnumerable<IRegistable> Classes { get; }
        public DateTime ExpirationDate { get; }

        public MonitoringClassesFromLicense(string licensePath)
        {
            List<IRegistable> results = new List<IRegistable>();
            // For non-existent license file don't register at all.
            const string exceptionMessage = "Monitoring failed. The license doesn't exist or in wrong format.";
            try
            {
                var encryptedJson = File.ReadAllBytes(licensePath);
                var keyInput = Resources.SignInAesKey;
                var key = AesEncryptor.GetHexRepresented256BitKey(Encoding.UTF8.GetString(keyInput));
                var iv = Resources.SignInAesIV;
                var decryptedJson = AesEncryptor.Decrypt(encryptedJson, key, iv, CipherMode.CBC);
                var jsonText = Encoding.UTF8.GetString(decryptedJson);
                var licenseInfo = JsonConvert.DeserializeObject<LicenseData>(jsonText);

                // The expiry string is parsed with its offset and converted to UTC; ExpirationDate
                // stays default(DateTime) if anything fails before this line.
                ExpirationDate = DateTimeOffset.Parse(licenseInfo.DeviceConnectivityExperationDateTime).UtcDateTime;

                var currentDate = DateTime.UtcNow;

                // The license counts as valid up to and including the expiry instant; an expiry
                // one second in the past leaves Classes empty.
                if (ExpirationDate >= currentDate)
                {
                    foreach (var device in licenseInfo.Devices)
                    {
                        Guid guid;
                        string displayName;
                        var attr = CalreTecFirmware.GetAttribute(device.FirmwareType);
                        if (attr != null)
                        {
                            guid = ((CalreTecFirmwareAttribute)attr).UsbDeviceInterfaceGuid;
                            displayName = ((CalreTecFirmwareAttribute)attr).BluetoothDisplayName;
                        }
                        else
                        {
                            attr = CalreTecCfu.GetAttribute(device.FirmwareType);
                            if (attr != null)
                            {
                                guid = ((CalreTecCfuAttribute)attr).UsbDeviceInterfaceGuid;
                                displayName = ((CalreTecCfuAttribute)attr).BluetoothDisplayName;
                            }
                            else
                            {
                                // An unsupported firmware type ends the loop: devices added before
                                // it stay in Classes, and later ones are dropped.
                                throw new NotSupportedException($"Device Id: {device.FirmwareType} is not supported.");
                            }
                        }

                        var registrationObj = new CompositeRegistrationObj(
                            new UsbRegistrationObj(guid, device.IsUsbSupported),
                            new BleRegistrationObj(displayName, device.IsBleSupported));

                        // exists is true when Find returns null, so devices sharing a GUID and
                        // display name with an earlier entry are added only once.
                        var exists = results.Find(x =>
                                    ((CompositeRegistrationObj)x).DeviceGuid == registrationObj.DeviceGuid &&
                                    ((CompositeRegistrationObj)x).DeviceDisplayName == registrationObj.DeviceDisplayName) is
                                                                                                                            null;
                        if (exists)
                            results.Add(registrationObj);
                    }
                }
            }
            catch (ArgumentException ex)
            {
                // ArgumentException also catches subclasses such as ArgumentNullException, for
                // example from a null path or a missing expiry field, and only the message is
                // logged.
                Serilog.Log.Logger.Error(ex.Message);
            }
            catch (NotSupportedException ex)
            {
                Serilog.Log.Logger.Error(ex.Message);
            }
            catch (Exception ex)
            {
                // Everything else, such as a missing file or malformed JSON, is logged with the
                // fixed message in front.
                Serilog.Log.Logger.Error(exceptionMessage + Environment.NewLine + ex.Message);
            }
            finally
            {
                Classes = results;
            }
        }

        /// <summary>
        /// Shape of the decrypted license JSON; Devices is getter-only but pre-created, so Json.NET
        /// fills the existing list.
        /// </summary>
        private class LicenseData
        {
            public List<FirmwareTypeInfo> Devices { get; }
            public LicenseData()
            {
                Devices = new List<FirmwareTypeInfo>();
            }

            public string DeviceConnectivityExperationDateTime { get; set; }
        }

        /// <summary>
        /// Has no parameterless constructor, so Json.NET builds it through this one, matching JSON
        /// property names to parameter names.
        /// </summary>
        private class FirmwareTypeInfo
        {
            public string FirmwareType { get; }
            public bool IsUsbSupported { get; set; }
            public bool IsBleSupported { get; set; }
            public FirmwareTypeInfo(string firmwareType, bool isUsbSupported, bool isBleSupported)
            {
                FirmwareType = firmwareType;
                IsUsbSupported = isUsbSupported;
                IsBleSupported = isBleSupported;
            }
        }
    }
}
