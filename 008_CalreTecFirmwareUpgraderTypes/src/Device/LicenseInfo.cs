/*
 * Holds a device license as a measurement count, expiration and modification times stored as
 * 32-bit Unix seconds, a CRC and a support status, and is exported as a wire type under id 243.
 * Only the modified time, expiration time and measurement count carry ProtoBufStyle element
 * numbers, in that order. The two DateTime-typed properties convert to and from the stored seconds
 * through DateTimeExtensions. Equality compares only the CRC and the support status.
 */
using CalreTec.Platforms.Device;
using CalreTec.Serializers.ProtoBufStyle;
using CalreTec.Serializers.ProtoBufStyle.KnownTypes;
using System;
using System.Composition;

namespace CalreTec.FirmwareUpgrader.Types.Device
{
    [ExportWireType(243, typeof(LicenseInfo))]
    [Export(typeof(IWireType))]
    public class LicenseInfo : IDeviceLicense, IWireType
    {
        #region Constructor

        public LicenseInfo() { }

        /// <summary>
        /// Takes times already in Unix seconds; the chained private constructor first sets count,
        /// CRC and a support status of 0x01.
        /// </summary>
        public LicenseInfo(uint measurementCount, uint expirationDate, uint modifiedDate, uint crc):
            this(measurementCount, crc)
        {
            ExpirationDateTime = expirationDate;
            ModifiedDateTime = modifiedDate;
        }

        public LicenseInfo(uint measurementCount, DateTime expirationDate, DateTime modifiedDate, uint crc):
           this(measurementCount, crc)
        {
            // Each DateTime goes through FromDateTimeToUnixTimeStamp, which reads it as UTC, and
            // the long result is cast to uint.
            ExpirationDateTime = (uint)expirationDate.FromDateTimeToUnixTimeStamp();
            ModifiedDateTime = (uint)modifiedDate.FromDateTimeToUnixTimeStamp();
        }

        /// <summary>
        /// Shared by both public constructors with arguments; the parameterless constructor skips
        /// it, so LicenseSupportStatus stays 0 there.
        /// </summary>
        private LicenseInfo(uint measurementCount, uint crc)
        {
            MeasurementCount = measurementCount;
            CRC = crc;
            LicenseSupportStatus = 0x01;
        }

        #endregion

        #region Members

        [ProtoBufStyleElement(0)]
        public uint ModifiedDateTime;

        [ProtoBufStyleElement(1)]
        public uint ExpirationDateTime;

        [ProtoBufStyleElement(2)]
        public uint MeasurementCount;

        /// <summary>
        /// Unlike the three fields above, CRC and LicenseSupportStatus carry no
        /// ProtoBufStyleElement number.
        /// </summary>
        public uint CRC;

        public uint LicenseSupportStatus;

        #endregion

        #region Properties

        public DateTime ModifiedDateTimeFormat
        {
            // Widens the stored seconds to long before converting, so a stored 0 reads back as the
            // Unix epoch in UTC clock time.
            get => ((long)ModifiedDateTime).FromUnixTimeStampToDateTime();
            set
            {
                // Assigning default(DateTime) is ignored and leaves the stored seconds as they
                // were.
                if (DateTime.Compare(value, default(DateTime)) != 0)
                {
                    ModifiedDateTime = (uint)value.FromDateTimeToUnixTimeStamp();
                }
            }
        }

        public DateTime ExpirationDateTimeFormat
        {
            get => ((long)ExpirationDateTime).FromUnixTimeStampToDateTime();
            set
            {
                if (DateTime.Compare(value, default(DateTime)) != 0)
                {
                    ExpirationDateTime = (uint)value.FromDateTimeToUnixTimeStamp();
                }
            }
        }

        #endregion

        #region Public Methods

        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            if (ReferenceEquals(this, obj)) return true;

            if (obj.GetType() != GetType()) return false;

            return Equals((LicenseInfo) obj);
        }

        public override int GetHashCode()
        {
            // Every instance returns the same hash, which stays consistent with Equals for any
            // field values.
            return 1;
        }

        #endregion

        #region Private Methods

        private bool Equals(LicenseInfo other)
        {
            // Only CRC and support status decide equality; the two times and the measurement count
            // are not compared.
            return
                   CRC == other.CRC &&
                   LicenseSupportStatus == other.LicenseSupportStatus;
        }

        #endregion
    }
}
