/*
 * Maps DeviceModelType members to their CalreTecDeviceModelAttribute by reflection and finds a
 * member by Id. Unlike the CFU and firmware tables, it has no lookup by name.
 */
using System;
using System.Linq;

namespace CalreTec.Platforms
{
    /// <summary>
    /// The device model known to the program; each member carries its USB product id and names.
    /// </summary>
    public static class CalreTecDeviceModel
    {
        public enum DeviceModelType
        {
            [CalreTecDeviceModelAttribute(0x0000, "Unknown")]
            Unknown = -1,
            [CalreTecDeviceModelAttribute(0x0001, "VSM 700")]
            Vsm700seriesOld,
            [CalreTecDeviceModelAttribute(0x0002, "VSM 950")]
            Vsm950seriesOld
        }

        public static CalreTecDeviceModelAttribute GetAttribute(DeviceModelType type)
        {
            // Null for a value that is not a declared member.
            return (CalreTecDeviceModelAttribute)typeof(DeviceModelType).GetField(type.ToString())?.GetCustomAttributes(typeof(CalreTecDeviceModelAttribute), false).FirstOrDefault();
        }

        /// <summary>
        /// Members are scanned in unsigned value order, so Unknown (-1) comes last. For example, id
        /// 0x0002 gives Vsm950seriesOld, and an unmatched id throws ArgumentException.
        /// </summary>
        public static DeviceModelType GetModelType(ushort id)
        {
            foreach (DeviceModelType type in Enum.GetValues(typeof(DeviceModelType)))
                if (GetAttribute(type).Id == id)
                    return type;
            throw new ArgumentException(string.Format("Unknown device model id: {0}.", id));
        }
    }
}
