/*
 * Holds the program's configuration through the settings indexer. Each property reads the value
 * stored under its own name, and user-scoped properties also write it; when nothing is stored, the
 * DefaultSettingValue string is converted to the property's type. Application-scoped values are
 * read-only here. User-scoped values change in memory on assignment and persist per user only when
 * Save runs. All access goes through the one shared Default instance.
 */
using System.Configuration;
using CalreTec.ApplicationInfo;
using CalreTec.Types.Application;

namespace MeldeDex.Properties
{
    /// <summary>
    /// The program's settings; user-scoped values are saved per user by <see cref="ApplicationSettingsBase.Save"/>.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// One instance for the whole program, wrapped by Synchronized so that concurrent reads and
        /// writes of its values are locked.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The default string is converted to the enum by name, so it must name an
        /// ApplicationEdition member.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("Home")]
        public ApplicationEdition ApplicationEdition => (ApplicationEdition)this[nameof(ApplicationEdition)];

        /// <summary>
        /// Both service addresses default to the local machine; a value in the application's
        /// configuration file takes their place.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("http://127.0.0.1:8731/")]
        public string FirmwareServiceAddress => (string)this[nameof(FirmwareServiceAddress)];

        [ApplicationScopedSetting, DefaultSettingValue("http://127.0.0.1:5341")]
        public string LogServerAddress => (string)this[nameof(LogServerAddress)];

        [ApplicationScopedSetting, DefaultSettingValue("MeldeDex")]
        public string ApplicationName => (string)this[nameof(ApplicationName)];

        /// <summary>
        /// Stored as XML, so ApplicationInformation must be serializable by XmlSerializer; unlike
        /// most settings here it has no default value.
        /// </summary>
        [UserScopedSetting, SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public ApplicationInformation ApplicationInfo
        {
            get => (ApplicationInformation)this[nameof(ApplicationInfo)];
            set => this[nameof(ApplicationInfo)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool IsApplicationRegistered
        {
            get => (bool)this[nameof(IsApplicationRegistered)];
            set => this[nameof(IsApplicationRegistered)] = value;
        }

        /// <summary>
        /// Unlike the other user flags, this one starts true, so a new user is in the
        /// update-required state until it is set false and saved.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool UpdateRequired
        {
            get => (bool)this[nameof(UpdateRequired)];
            set => this[nameof(UpdateRequired)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool IsUserSignedIn
        {
            get => (bool)this[nameof(IsUserSignedIn)];
            set => this[nameof(IsUserSignedIn)] = value;
        }

        /// <summary>
        /// Like SignIns below, these bytes have no default, and XML serialization keeps them as
        /// Base64 text.
        /// </summary>
        [UserScopedSetting, SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public byte[] UserRegistrationInfo
        {
            get => (byte[])this[nameof(UserRegistrationInfo)];
            set => this[nameof(UserRegistrationInfo)] = value;
        }

        [UserScopedSetting, SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public byte[] SignIns
        {
            get => (byte[])this[nameof(SignIns)];
            set => this[nameof(SignIns)] = value;
        }

        /// <summary>
        /// nameof ties the stored key to the property name, so renaming this lowercase property
        /// would leave values already saved under the old key unread.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("N/A")]
        public string userMail
        {
            get => (string)this[nameof(userMail)];
            set => this[nameof(userMail)] = value;
        }

        /// <summary>
        /// A culture name such as en-US, stored and returned as given with no check here.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("en-US")]
        public string SelectedLanguage
        {
            get => (string)this[nameof(SelectedLanguage)];
            set => this[nameof(SelectedLanguage)] = value;
        }

        /// <summary>
        /// Returned exactly as written, because this class does not expand %APPDATA%; a caller must
        /// expand it before using the path.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue(@"%APPDATA%\CALRETEC Medical\CALRETEC Firmware Updater\Firmware\")]
        public string FIRMWARE_PACKAGES_LOCATION => (string)this[nameof(FIRMWARE_PACKAGES_LOCATION)];

        [ApplicationScopedSetting, DefaultSettingValue("License.lic")]
        public string License => (string)this[nameof(License)];

        [ApplicationScopedSetting, DefaultSettingValue("")]
        public string AesToken => (string)this[nameof(AesToken)];

        /// <summary>The server's RSA public key (XML); the stand-in service (stubs/FirmwareUpdateService) holds its private key.</summary>
        [ApplicationScopedSetting, DefaultSettingValue("<RSAKeyValue><Modulus>25n6QHfmR4qjNfzSWBxzgAX5DAJ3pPkezcDhgytUVo5ieEj6B0Fa76ft0jEeO3QWzdI0U73fLQHY7nFpdTtUMFA1JGxFMlr3IhypF2eK3EqWq8ZtqRJN4CyVb5j8/TqzSupo10efXElENfnD5bhgFWM7I5UoRHTcvnwq7zXwJOtZoT7qg0UJjo1PdSwd4lreSIVk/Quw5MqfmaqUdvum75cLwXHcwfRV/u8w2y144s/dr8R0uQemDHcKKyEzGZ1o654efLxjK+xxDs9fiiw22pta46R2tFRR/uIM4u33X0J8M7MXPjA111juR29DqKvr4Oe5tvO5NadqKNs18X9hUQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>")]
        public string pk => (string)this[nameof(pk)];

        [ApplicationScopedSetting, DefaultSettingValue("support@calretec.example")]
        public string TechnicalSupportEmail => (string)this[nameof(TechnicalSupportEmail)];

        [ApplicationScopedSetting, DefaultSettingValue("https://calretec.example/products")]
        public string CalreTecProductsHomePage => (string)this[nameof(CalreTecProductsHomePage)];

        [ApplicationScopedSetting, DefaultSettingValue("https://calretec.example/cfu/help")]
        public string CfuHelpPage => (string)this[nameof(CfuHelpPage)];

        [ApplicationScopedSetting, DefaultSettingValue("https://calretec.example/cfu/faq")]
        public string CfuFAQs => (string)this[nameof(CfuFAQs)];

        /// <summary>
        /// Reading casts to int, so a configured value must convert to an integer.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("10")]
        public int RecentFilesMaximunNumber => (int)this[nameof(RecentFilesMaximunNumber)];

        [ApplicationScopedSetting, DefaultSettingValue("RecentFiles.xml")]
        public string RecentFilesCollectionXmlFileName => (string)this[nameof(RecentFilesCollectionXmlFileName)];

        [ApplicationScopedSetting, DefaultSettingValue("65536")]
        public int RecentFilesCollectionXmlFileMaxSize => (int)this[nameof(RecentFilesCollectionXmlFileMaxSize)];

        [ApplicationScopedSetting, DefaultSettingValue("Evlatix.config")]
        public string EvlatixConfigFileName => (string)this[nameof(EvlatixConfigFileName)];

        [ApplicationScopedSetting, DefaultSettingValue(@"Log\Evlatix\Xml")]
        public string EvlatixLogPathForXml => (string)this[nameof(EvlatixLogPathForXml)];

        [ApplicationScopedSetting, DefaultSettingValue(@"Log\Evlatix\Csv")]
        public string EvlatixLogPathForCsv => (string)this[nameof(EvlatixLogPathForCsv)];

        [ApplicationScopedSetting, DefaultSettingValue("False")]
        public bool UseXmlForEvlatix => (bool)this[nameof(UseXmlForEvlatix)];
    }
}
