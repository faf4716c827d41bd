/*
 * Maps the CfuType enum to the CalreTecCfuAttribute on each member and back. Both GetAttribute
 * overloads read the attribute by reflection on the member's field. The string overload parses a
 * member name first. GetCfuType scans every member for a matching Id.
 */
using System;
using System.Linq;

namespace CalreTec.Platforms
{
    /// <summary>
    /// The CFU known to the program; each member carries its USB product id and names.
    /// </summary>
    public static class CalreTecCfu
    {
        public enum CfuType
        {
            /// <summary>
            /// Unknown is -1, so the remaining members are numbered from 0 in declaration order.
            /// </summary>
            [CalreTecCfuAttribute(0x0000, "Unknown", "00000000-0000-0000-0000-000000000000", "")]
            Unknown = -1,
            [CalreTecCfuAttribute(0xE001, "CFU", "2c44c865-e0e2-47c3-a591-e183e59fed3e", "CFU")]
            Cfu,
            [CalreTecCfuAttribute(0xE002, "ST DFU", "cf705389-0fcc-469f-9ff2-3106fbddfe1b", "ST DFU")]
            StDfu,
            [CalreTecCfuAttribute(0xE101, "Aimo", "57ce04ae-f203-4e38-acbb-7aff89593be5", "Aimo")]
            Aimo,
            [CalreTecCfuAttribute(0xE201, "Aimo BLE", "7b8a44e3-d792-4b10-badb-40113214db01", "Aimo BLE")]
            AimoBle,
            [CalreTecCfuAttribute(0xE103, "Aimo Prog", "44e9a85b-febb-4ef4-9c43-133b1c7c247f", "Aimo Prog")]
            AimoProgrammer,
            [CalreTecCfuAttribute(0xE104, "Aimo BLE Prog", "e356aa4d-6fbc-4d1d-b8c3-0c9046307528", "Aimo BLE Prog")]
            AimoBleProgrammer,
            [CalreTecCfuAttribute(0xE105, "Aimo BLE Boot", "67a44039-ccdf-4cdd-b88b-c2912f3306f0", "Aimo BLE Boot")]
            AimoBleProgrammerBootLoader,
            [CalreTecCfuAttribute(0xE201, "Smart Scale", "52023ac2-479c-4033-be96-83adb0fa108c", "Smart Scale")]
            WeightSmartScale,
            [CalreTecCfuAttribute(0xE104, "BLE Dev Platf", "61c015c3-c740-484b-8e7b-a44f2b0f85e6", "BLE Dev Platf")]
            BleDevelopmentPlatform,
            [CalreTecCfuAttribute(0xE101, "Dia DfIn DFU", "96a8a58a-daad-4233-a04b-1e9d954733ef", "Dia DfIn DFU")]
            CalreTecDiabetikerDfinDfu,
            [CalreTecCfuAttribute(0xE103, "Chiaro Bonder", "948c863b-9f52-4b7a-80b3-4535a38c9885", "Chiaro Bonder")]
            ChiaroCoreBonder,
            [CalreTecCfuAttribute(0xE105, "iChiaro BLE", "3e10f1e4-75b0-448a-b716-753fe45eff15", "iChiaro BLE")]
            iChiaroBle
        }

        /// <summary>
        /// Returns null for a value that is not a declared member: its ToString text is a number
        /// such as "99", and GetField finds no field with that name.
        /// </summary>
        public static CalreTecCfuAttribute GetAttribute(CfuType type)
        {
            return (CalreTecCfuAttribute)typeof(CfuType).GetField(type.ToString())?.GetCustomAttributes(typeof(CalreTecCfuAttribute), false).FirstOrDefault();
        }

        /// <summary>
        /// Null when the name is no member.
        /// </summary>
        public static CalreTecProductAttribute GetAttribute(string typeName)
        {
            // TryParse also accepts numeric text such as "99", so IsDefined is needed to reject
            // values that have no member; name matching is case-sensitive.
            return Enum.TryParse(typeName, out CfuType type) && Enum.IsDefined(typeof(CfuType), type) ? GetAttribute(type) : null;
        }

        /// <summary>
        /// Enum.GetValues orders members by unsigned value, so Unknown (-1) is checked last and the
        /// first member in that order with a matching Id wins. For example, 0xE001 gives Cfu,
        /// 0x0000 falls through to Unknown, and an id that no member carries throws.
        /// </summary>
        public static CfuType GetCfuType(ushort id)
        {
            foreach (CfuType type in Enum.GetValues(typeof(CfuType)))
                if (GetAttribute(type).Id == id)
                    return type;
            throw new ArgumentException(string.Format("Unknown CFU id: {0}.", id));
        }
    }
}
