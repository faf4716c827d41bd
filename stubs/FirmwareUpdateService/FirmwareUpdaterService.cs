// Stand-in for the firmware-update web service behind the FirmwareUpdater contract: the operations the
// program calls through UpdaterModel, with its state in memory (application instances, users, devices,
// firmware versions with their configurations and packages, downloads, support requests). Packages lie in
// the blob store (Azurite) and are handed out as read-only SAS links. Sign-in checks the credentials of
// the users it holds: passwords arrive encrypted with the program's public key (setting pk) and are
// decrypted with its private key here. The licence operations stand for a licence server: they always refuse.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using CalreTec.AzureStorage;
using CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater;
using CalreTec.FirmwareUpgrader.WCF.IRegionServices;
using CalreTec.Platforms;
using Microsoft.WindowsAzure.Storage.Blob;
using MemoryStream = System.IO.MemoryStream;
using PingResponse = CalreTec.FirmwareUpgrader.WCF.IRegionServices.PingResponse;
using RequestAuthentication = CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.RequestAuthentication;

namespace FirmwareUpdateService
{
    public class FirmwareUpdaterService
    {
        private const string PackagesContainer = "firmwarepackages";
        private const string LicenceRefused = "The licence server refuses: no licence is issued here.";
        /// <summary>The private key of the program's setting pk, with which it encrypts each password (RSA-OAEP, Base64).</summary>
        private const string PrivateKey = "<RSAKeyValue><Modulus>25n6QHfmR4qjNfzSWBxzgAX5DAJ3pPkezcDhgytUVo5ieEj6B0Fa76ft0jEeO3QWzdI0U73fLQHY7nFpdTtUMFA1JGxFMlr3IhypF2eK3EqWq8ZtqRJN4CyVb5j8/TqzSupo10efXElENfnD5bhgFWM7I5UoRHTcvnwq7zXwJOtZoT7qg0UJjo1PdSwd4lreSIVk/Quw5MqfmaqUdvum75cLwXHcwfRV/u8w2y144s/dr8R0uQemDHcKKyEzGZ1o654efLxjK+xxDs9fiiw22pta46R2tFRR/uIM4u33X0J8M7MXPjA111juR29DqKvr4Oe5tvO5NadqKNs18X9hUQ==</Modulus><Exponent>AQAB</Exponent><P>/Mg5ANw6biaB0zU8+LlvSyZg16KwdQsOySa5Of/ehSClEn27s/w3J4UH6w904mviyjYXRrwUAQ9C8MlNh7ZN2uQQUTzvaxFBHa+xJFQaUlWsp4WI8cH/P0GSbDM5pGtjzx+VwjtlzsgTO7rIz6v0UXEkZvF8yTN0E5ZAA8besJ0=</P><Q>3mWf1Y9jKbj+NidXOtc89/oyUG4mP6dZ/o7Kx3MV3Sgiv4ig2iSNEyC2hlLctB1IeGvlE7JaBoZ1nc+FLgeIzFAlqTS9wIZR33bFWSsnpDqoYfXsApWTS0SVQzDljB9E2SPY5hAbzGyjWg09wbvPFtLwQ5VbyBYTfLczBjMss0U=</Q><DP>lG+uqYao+Q27pp7YkuWxKNv8eiOaouA/andGxXwu2tX0mQskMeilKpu/rpSA+oSHxF5HBM5koMqpcGOFF3BB/4t02X+Cx8h2CEynJMIOQtL0c9rCM9TLYgXLSaY67wXwsivF8SyX9/kc8jIYwXokGb7qtViRAkUooGfWZ2FcWzE=</DP><DQ>mC7WVt8NrklGu2vkRwFuWQo+T8dwKPKtpIG1xRG9jl6emI438847MzGZdQVSvXWkV7MNSJMtA3YTGfAdZEgHljfp7YWHqyy+7blqhf//2mPBQXd1Dren2UOPGDFngqELDcN38sZnH1Xf2glhjyajKS0i+DxGV/6zSw5Zvg5asjk=</DQ><InverseQ>F/LlT8Q17sMCNHsUovJpPW6Kfdn1BMDdPvNyvxyqm6z/NsNogQtBpxWumI2VBk5QCyWm6TEN7reqUdOzae/0tBzh4vEviK6sJuElF3v0f+n+HXZ1KwqWphw6C3k4ToO0k437n5+TgpuVTY5fh1AchQ3UTGvgx+eBb4iyVignfs8=</InverseQ><D>L9f06fFFYi5N/y/hCvHN5yVF/GwYMYDWCXk9mJSK2B3GzdKGaKjAPWjueyYY4laZNkfW/yylkBpwLwjV80TVA36iCViuXblsUMoCO/dizTpR58RANX7nqRDFkO35plkQ4WA/LbHswhAzVHghSi34fwhixM6VGo8EXdrTBtFPS9d0JYOmmn2wWrVPYYHNevTJ2HLh+4tSq85d2RbfXlgQCLCqsPwEKMGAn9arTJNJVgLzBhZjxf+AgvnelcJUdPeRUlpVyfQLhZ5Ujpk4zCx7i8MUrth09C0CvqaJwpwdvQlzn4vlSSmpxoeMtNt0RIhzzim8jBxKfxr0XaUtOQkT/Q==</D></RSAKeyValue>";
        private readonly BlobServices _blobs;

        public readonly HashSet<string> ApplicationInstances = new HashSet<string>();
        public readonly Dictionary<string, SimplePersonDetails> Users = new Dictionary<string, SimplePersonDetails>();
        /// <summary>The mail the service sends for a forgotten password: the new plain password per e-mail address.</summary>
        public readonly Dictionary<string, string> MailedPasswords = new Dictionary<string, string>();
        public readonly Dictionary<string, Device> Devices = new Dictionary<string, Device>();
        public readonly List<Firmware> Firmwares = new List<Firmware>();
        public readonly Dictionary<int, Download> Downloads = new Dictionary<int, Download>();
        public readonly List<SupportRequest> SupportRequests = new List<SupportRequest>();

        public FirmwareUpdaterService(string blobConnectionString)
        {
            _blobs = new BlobServices(new BlobServicesOptions { ConnectionString = blobConnectionString });
        }

        /// <summary>
        /// Publishes a firmware version: its package goes to the blob store under the name the client gives
        /// its package folder (firmware type, underscores for dots, "_", version).
        /// </summary>
        public void AddFirmwareVersion(string productName, int firmwareId, System.Version version, string configuration, byte[] package)
        {
            var packageName = ((CalreTecFirmware.FirmwareType)firmwareId).ToString().Replace(".", "_") + "_" + version + ".zip";
            _blobs.UploadBlob(PackagesContainer, packageName, new MemoryStream(package)).Wait();
            var info = new FirmwareVersionInfo
            {
                ProductName = productName,
                FirmwareId = firmwareId,
                VersionString = version.ToString(),
                Version = new CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater.Version { _Major = version.Major, _Minor = version.Minor, _Build = version.Build, _Revision = version.Revision }
            };
            Firmwares.Add(new Firmware { Info = info, Number = version, Configuration = configuration, PackageName = packageName });
        }

        public PingResponse1 Ping(PingRequest1 request)
        {
            return new PingResponse1 { PingResult = new PingResponse() };
        }

        public PingWithCredentialsResponse PingWithCredentials(PingWithCredentialsRequest request)
        {
            SignedIn(request.request.Authentication);
            return new PingWithCredentialsResponse { PingWithCredentialsResult = new PingResponse() };
        }

        public ApplicationInstanceRegistrationResponse RegisterApplicationInstance(ApplicationInstanceRegistrationRequest request)
        {
            var id = Guid.NewGuid().ToString();
            ApplicationInstances.Add(id);
            return new ApplicationInstanceRegistrationResponse { ApplicationInstanceId = id };
        }

        public IsApplicationInstanceRegisteredResponse IsApplicationInstanceRegistered(IsApplicationInstanceRegisteredRequest request)
        {
            return new IsApplicationInstanceRegisteredResponse { IsRegistered = ApplicationInstances.Contains(request.ApplicationInfo?.ApplicationInstanceId ?? "") };
        }

        public UserRegistrationResponse RegisterUser(UserRegistrationRequest data)
        {
            if (Users.ContainsKey(data.ContactDetails.Username))
                throw new FaultException("The user name is already registered.");
            data.ContactDetails.Password = Decrypt(data.ContactDetails.Password);
            Users[data.ContactDetails.Username] = data.ContactDetails;
            return new UserRegistrationResponse { UserUniqueIdentifier = Users.Count };
        }

        public void UpdateUserDetails(UserUpdateRequest data)
        {
            var user = SignedIn(data.Authentication);
            if (data.ContactDetails.Username != user.Username)
                throw new FaultException("The details are another user's.");
            // A form sent without a password keeps the one registered.
            data.ContactDetails.Password = string.IsNullOrEmpty(data.ContactDetails.Password) ? user.Password : Decrypt(data.ContactDetails.Password);
            Users[user.Username] = data.ContactDetails;
        }

        public SignInResponse SignIn(SignInRequest request)
        {
            return new SignInResponse { CustomerDetails = SignedIn(new RequestAuthentication { UserName = request.SignInData.UserName, Password = request.SignInData.Password }) };
        }

        public void ForgetPassword(ForgetPasswordRequest request)
        {
            var user = Users.Values.FirstOrDefault(u => u.Email == request.Email);
            if (user == null)
                return;
            user.Password = Guid.NewGuid().ToString("N").Substring(0, 10);
            MailedPasswords[user.Email] = user.Password;
        }

        public IsDeviceRegisteredResponse IsDeviceRegistered(IsDeviceRegisteredRequest request)
        {
            SignedIn(request.Authentication);
            return new IsDeviceRegisteredResponse { IsRegistered = Devices.ContainsKey(request.SerialNumber) };
        }

        // Registration and update answer a zero identifier when they fail, as the client expects.
        public DeviceRegistrationResponse RegisterDevice(DeviceRegistrationRequest request)
        {
            SignedIn(request.Authentication);
            if (Devices.ContainsKey(request.DeviceInfo.SerialNumber))
                return new DeviceRegistrationResponse();
            var device = new Device { Id = Devices.Count + 1, Status = new DeviceStatusInfo() };
            Devices[request.DeviceInfo.SerialNumber] = device;
            return new DeviceRegistrationResponse { DeviceUniqueIdentifier = device.Id };
        }

        public UpdateRegisteredDeviceResponse UpateRegisteredDevice(UpdateRegisteredDeviceRequest request)
        {
            SignedIn(request.Authentication);
            if (!Devices.TryGetValue(request.DeviceInfo.SerialNumber, out var device))
                return new UpdateRegisteredDeviceResponse();
            return new UpdateRegisteredDeviceResponse { DeviceUniqueIdentifier = device.Id };
        }

        public void UpdateDeviceStatus(UpdateDeviceStatusRequest request)
        {
            SignedIn(request.Authentication);
            if (!Devices.TryGetValue(request.SerialNumber, out var device))
                throw new FaultException("The device is not registered.");
            device.Status = request.DeviceStatus;
        }

        public LatestFirmwareVersionResponse GetLatestFirmwareVersionInfo(LatestFirmwareVersionRequest request)
        {
            SignedIn(request.Authentication);
            var latest = Firmwares.Where(f => f.Info.FirmwareId == request.DeviceInfo.FirmwareId).OrderByDescending(f => f.Number).FirstOrDefault();
            // No version when the newest is not newer than the device's own.
            if (latest != null && System.Version.TryParse(request.DeviceInfo.FirmwareVersion, out var current) && latest.Number <= current)
                latest = null;
            return new LatestFirmwareVersionResponse { VersionInfo = latest?.Info };
        }

        public FirmwareVersionConfigurationResponse GetFirmwareVersionConfiguration(FirmwareVersionConfigurationRequest request)
        {
            SignedIn(request.Authentication);
            var firmware = Find(request.VersionInfo) ?? throw new FaultException("No such firmware version.");
            return new FirmwareVersionConfigurationResponse { ConfigurationData = firmware.Configuration };
        }

        // An unknown version is answered without a download identifier, which the client takes as failure.
        public FirmwareVersionPackageBeginReadResponse FirmwareVersionPackageBeginRead(FirmwareVersionPackageBeginReadRequest request)
        {
            SignedIn(request.Authentication);
            var firmware = Find(request.VersionInfo);
            if (firmware == null)
                return new FirmwareVersionPackageBeginReadResponse();
            var id = Downloads.Count + 1;
            Downloads[id] = new Download { SerialNumber = request.DeviceInfo.SerialNumber };
            var sas = _blobs.GetBlobSasUri(PackagesContainer, firmware.PackageName, SharedAccessBlobPermissions.Read, DateTimeOffset.UtcNow.AddHours(1)).Result;
            return new FirmwareVersionPackageBeginReadResponse { UniqueDownloadIdentifier = id, Name = firmware.PackageName, BlobSasUri = sas };
        }

        public FirmwareVersionPackageEndReadResponse FirmwareVersionPackageEndRead(FirmwareVersionPackageEndReadRequest request)
        {
            SignedIn(request.Authentication);
            if (!Downloads.TryGetValue(request.UniqueDownloadIdentifier, out var download) || download.SerialNumber != request.DeviceInfo.SerialNumber)
                throw new FaultException("This device has no such download.");
            download.Read = true;
            return new FirmwareVersionPackageEndReadResponse();
        }

        public LatestLicenseResponse GetLicense(LatestLicenseRequest request) => throw new FaultException(LicenceRefused);

        public bool UpdateLicense(UpdateLicenseRequest request) => throw new FaultException(LicenceRefused);

        public LatestLicenseResponse GetLicenseInfo(LicenseInfoRequest request) => throw new FaultException(LicenceRefused);

        public DeviceLicenseStatusResponse GetDeviceLicenseStatus(LicenseInfoRequest request) => throw new FaultException(LicenceRefused);

        public SupportResponse AddSupportRequest(SupportRequest request)
        {
            SignedIn(request.Authentication);
            SupportRequests.Add(request);
            return new SupportResponse { SupportRequestUniqueNumber = SupportRequests.Count };
        }

        private SimplePersonDetails SignedIn(RequestAuthentication authentication)
        {
            if (authentication?.UserName != null && Users.TryGetValue(authentication.UserName, out var user) && user.Password == Decrypt(authentication.Password))
                return user;
            throw new FaultException("The user name or password is not correct.");
        }

        private static string Decrypt(string password)
        {
            using (var rsa = RSA.Create())
            {
                rsa.FromXmlString(PrivateKey);
                return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(password), RSAEncryptionPadding.OaepSHA1));
            }
        }

        private Firmware Find(FirmwareVersionInfo version)
        {
            return Firmwares.FirstOrDefault(f => f.Info.FirmwareId == version.FirmwareId && f.Info.VersionString == version.VersionString);
        }

        public class Device
        {
            public int Id;
            public DeviceStatusInfo Status;
        }

        public class Firmware
        {
            public FirmwareVersionInfo Info;
            public System.Version Number;
            public string Configuration;
            public string PackageName;
        }

        public class Download
        {
            public string SerialNumber;
            public bool Read;
        }
    }
}
