/*
 * Identifies a firmware build by product name, Version and numeric id, and converts it to and from
 * the text form name_version_id, also as ASCII bytes. Version and VersionString are two views of
 * one value: setting either updates the backing field of the other, so both stay in step for
 * data-contract serialization. Equality ignores case in the name, and Parse and TryParse split the
 * text on underscores.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using System.Composition;
using CalreTec.Types.KnownTypes;

namespace CalreTec.FirmwareUpgrader.Types.Firmware
{
    /// <summary>
    /// Contain information about target firmware.
    /// </summary>
    [Export(typeof(IKnownType))]
    [ExportMetadata("T", typeof(FirmwareVersionInfo))]
    [Serializable]
    [DataContract(Name = "FirmwareVersionInfo",
        Namespace = "http://www.CalreTec.Types.com")]
    public class FirmwareVersionInfo : IKnownType
    {
        #region Members exported to storage

        /// <summary>
        /// Store product name.
        /// </summary>
        [DataMember]
        public string ProductName { get; set; }

        /// <summary>
        /// Store version.
        /// </summary>
        [DataMember]
        public Version Version
        {
            get {
                return _version;
            }

            // Each set also refreshes the cached text; a null Version throws
            // NullReferenceException on the ToString call.
            set {
                _version = value;
                _versionString = _version.ToString();
            }

        }

        /// <summary>
        /// Store firmware Id.
        /// </summary>
        [DataMember]
        public int FirmwareId { get; set; }

        /// <summary>
        /// Text form of Version, serialized alongside it; setting new text parses it with new
        /// Version, which throws on text such as "1" with fewer than two parts.
        /// </summary>
        [DataMember]
        public string VersionString
        {
            get {
                return _versionString;
            }

            set {
                // Returning early on identical text skips re-parsing and keeps the existing
                // Version instance.
                if (value == _versionString) return;

                _versionString = value;
                _version = new Version(_versionString);
            }
        }

        #endregion

        /// <summary>
        /// Backing fields kept in step by the Version and VersionString setters.
        /// </summary>
        private Version _version;
        private string _versionString;

        #region Constructor

        public FirmwareVersionInfo()
        {
            ProductName = "New_Product";
            Version = new Version(0, 0, 0, 0);
            FirmwareId = 0;
        }

        public FirmwareVersionInfo(string productName, Version version, int firmwareId)
        {
            ProductName = productName;
            Version = version;
            FirmwareId = firmwareId;
        }

        /// <summary>
        /// The version text needs two to four numeric parts for new Version to accept it.
        /// </summary>
        public FirmwareVersionInfo(string productName, string version, int firmwareId):
            this(productName, new Version(version), firmwareId)
        {
        }

        /// <summary>
        /// Construct from string
        /// </summary>
        /// <param name="version"> String that contain FirmwareVersionInfo ("ProductName_Version_FirmwareId")</param>
        public FirmwareVersionInfo(string version)
        {
            // Parse returns null for null or empty text, so the next line then throws
            // NullReferenceException.
            var parseObject = Parse(version);

            ProductName = parseObject.ProductName;
            Version = parseObject.Version;
            FirmwareId = parseObject.FirmwareId;
        }

        /// <summary>
        /// Decodes the bytes as ASCII and parses them like the string form; bytes above 127 decode
        /// as '?'.
        /// </summary>
        public FirmwareVersionInfo(byte[] version):this(Encoding.ASCII.GetString(version))
        {
        }
        #endregion

        #region Public Methods

        public override string ToString()
        {
            return $"{ProductName}_{Version}_{FirmwareId}";
        }

        public byte[] GetBytes()
        {
            // Inverse of the byte constructor: the ASCII bytes of name_version_id.
            return Encoding.ASCII.GetBytes(ToString());
        }

        public override bool Equals(object obj)
        {
            // The as cast yields null for null or another type, which the typed overload turns
            // into false; with no exact-type check here, a subclass instance can equal a base
            // instance.
            var p = obj as FirmwareVersionInfo;
            return Equals(p);
        }

        public bool Equals(FirmwareVersionInfo p)
        {
            if (p == null)
                return false;

            // The invariant-culture, case-insensitive name check makes PUMP and pump match;
            // version and id must match exactly.
            return (ProductName.Equals(p.ProductName, StringComparison.InvariantCultureIgnoreCase) &&
                    (Version.Equals(p.Version) && (FirmwareId.Equals(p.FirmwareId))));
        }

        public override int GetHashCode()
        {
            // The name hash uses the same case-insensitive comparer as Equals, so names differing
            // only in case hash alike.
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(ProductName) * Version.GetHashCode() * FirmwareId.GetHashCode();
        }

        /// <summary>
        /// Any exception from Parse gives false with a null result; null or empty text makes Parse
        /// return null without throwing, so this returns true with a null result.
        /// </summary>
        public static bool TryParse(string input, out FirmwareVersionInfo result)
        {
            result = null;
            try
            {
                result = Parse(input);
            }
            catch (Exception )
            {
                return false;
            }

            return true;
        }

        public static FirmwareVersionInfo Parse(string input)
        {
            FirmwareVersionInfo valueToReturn = null;

            if (!String.IsNullOrEmpty(input))
            {
                FirmwareVersionInfo ret = new FirmwareVersionInfo();

                // Empty pieces are dropped, so Pump__1.2_3 splits like Pump_1.2_3; the name must
                // hold no underscore, since My_Pump_1.2_3 would try to parse Pump as the version.
                var values = input.Split(new[] { "_" }, StringSplitOptions.RemoveEmptyEntries);

                int position = 0;

                // Fewer than three pieces makes a later index run past the array and throw
                // IndexOutOfRangeException; pieces after the third are ignored.
                ret.ProductName = values[position];
                position++;

                // Example: Pump_1.2.3_7 gives name Pump, version 1.2.3 and id 7.
                ret.Version = new Version(values[position]);
                position++;

                // Convert.ToInt32 throws FormatException on non-numeric text and OverflowException
                // outside the int range.
                ret.FirmwareId = Convert.ToInt32(values[position]);

                valueToReturn = ret;
            }

            return valueToReturn;
        }

        public static FirmwareVersionInfo Parse(byte[] input, int index, int count)
        {
            // Decodes count bytes starting at index as ASCII before parsing.
            return Parse(Encoding.ASCII.GetString(input, index, count));
        }
        #endregion

    }
}
