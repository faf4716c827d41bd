/*
 * Carries a device's current measurement count and compares instances by that count alone.
 */
namespace CalreTec.FirmwareUpgrader.Types.Device
{
    public class DeviceStatusInfo
    {
        #region Members

        /// <summary>
        /// Public field that can be set after construction; it is the only value the private Equals
        /// compares.
        /// </summary>
        public uint CurrentMeasurementsCount;

        #endregion

        #region constructor

        public DeviceStatusInfo() { }

        public DeviceStatusInfo(uint currentMeasurmentCount)
        {
            CurrentMeasurementsCount = currentMeasurmentCount;
        }

        #endregion

        #region Public Methods

        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            if (ReferenceEquals(this, obj)) return true;

            // The exact-type check keeps a subclass instance from equalling a base instance that
            // has the same count.
            if (obj.GetType() != GetType()) return false;

            return Equals((DeviceStatusInfo) obj);
        }

        public override int GetHashCode()
        {
            // Every instance returns the same hash, which stays consistent with Equals whatever
            // the count is.
            return 1;
        }

        #endregion

        #region Private Methods

        private bool Equals(DeviceStatusInfo other)
        {
            return CurrentMeasurementsCount == other.CurrentMeasurementsCount;
        }

        #endregion
    }
}
