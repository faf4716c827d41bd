/*
 * Maps each FirmwareType member to the CalreTecFirmwareAttribute on it and back, so all three
 * lookups read the same attribute table. GetAttribute(FirmwareType) reflects on the member's
 * field. GetAttribute(string) parses a name and defers to that overload. GetFirmwareType walks
 * every member comparing Ids.
 */
using System;
using System.Linq;

namespace CalreTec.Platforms
{
    /// <summary>
    /// The firmware known to the program; each member carries its USB product id and names.
    /// </summary>
    public static class CalreTecFirmware
    {
        public enum FirmwareType
        {
            /// <summary>
            /// Unknown is -1, so the other members are numbered from 0 in declaration order, with
            /// AoStandard as 0 and AoProfessional as 1.
            /// </summary>
            [CalreTecFirmwareAttribute(0x0000, "Unknown", "00000000-0000-0000-0000-000000000000", "")]
            Unknown = -1,
            [CalreTecFirmwareAttribute(0x1001, "AiO Standard", "466c7560-b329-4367-95ab-b193b4a7dd5e", "AiO Standard")]
            AoStandard,
            [CalreTecFirmwareAttribute(0x2001, "AiO Pro", "3a5f6603-83fe-46db-a69d-2ede4854b46b", "AiO Pro")]
            AoProfessional,
            [CalreTecFirmwareAttribute(0x3001, "AiO Control", "8f009319-cf73-412e-83f2-d780c9db3d93", "AiO Control")]
            AoControl,
            [CalreTecFirmwareAttribute(0x3101, "AiO Ctrl Prog", "9bed3592-1d85-4d6f-87da-2bcdc58418b2", "AiO Ctrl Prog")]
            AoControlProgrammer,
            [CalreTecFirmwareAttribute(0x4001, "AiO UPS", "a9b6774a-52cc-4911-8a53-c5375d3756da", "AiO UPS")]
            AoUps,
            [CalreTecFirmwareAttribute(0x5001, "AiO HMI", "c4b7ab80-e42b-49ae-9712-8f78f0b27e21", "AiO HMI")]
            AoHmi,
            [CalreTecFirmwareAttribute(0x1101, "Banana Core", "2e5510b1-6384-4fd9-a851-f4936ca63d02", "Banana Core")]
            BananaCore,
            [CalreTecFirmwareAttribute(0x2101, "Core TinMan", "e6ed081c-2f7f-4991-bae6-f1dcf1e9d2c3", "Core TinMan")]
            CoreTinMan,
            [CalreTecFirmwareAttribute(0x3201, "Rapunzel", "5976cc43-dc0c-4b76-a6fc-b2f86d58dbb5", "Rapunzel")]
            Rapunzel,
            [CalreTecFirmwareAttribute(0x3101, "Rapunzel DevBrd", "22803bd1-0f80-4b38-9157-5ef5a1b40c6d", "Rapunzel DevBrd")]
            RapunzelBleDevelopmentBoard,
            [CalreTecFirmwareAttribute(0x4101, "Chiaro CSS", "c0385538-f91a-44e9-8f5d-eefd9a40d1ce", "Chiaro CSS")]
            ChiaroCss,
            [CalreTecFirmwareAttribute(0x4A01, "Diabetiker", "88fca48b-d97f-49b0-9b18-15937de05cf8", "Diabetiker")]
            CoreDiabetiker,
            [CalreTecFirmwareAttribute(0x4B01, "Dia DfIn", "0f86f6a6-9f5d-46d7-986f-a63c53e3a3f4", "Dia DfIn")]
            CalretecDiaDfIn,
            [CalreTecFirmwareAttribute(0x4C01, "Nano DevBoard", "a95a3b37-1f20-44df-90f6-178632d4fee1", "Nano DevBoard")]
            NanoDiabetikerDevBoard,
            [CalreTecFirmwareAttribute(0x4D01, "Nano Bonder", "46c50aa9-c1c2-4ad7-827c-d34056e36471", "Nano Bonder")]
            DiabetikerNanoBonder,
            [CalreTecFirmwareAttribute(0x4E01, "Diabetiker Nano", "986bbf10-81fe-4f2f-8e07-3ee1bcc9d402", "Diabetiker Nano")]
            DiabetikerNano,
            [CalreTecFirmwareAttribute(0xB001, "CGM", "28453bc3-7a10-4ea3-ac36-c5fd7134acef", "CGM")]
            CGM,
            [CalreTecFirmwareAttribute(0xC001, "MTX", "a38079af-e5e3-44fd-916d-3ff3af2d1bdd", "MTX")]
            MTX,
            [CalreTecFirmwareAttribute(0xD001, "VSM SA", "b052bf2b-3388-4fe9-8fe3-e8aba01bd374", "VSM SA")]
            VSM_SA
        }

        /// <summary>
        /// A value with no declared member, such as (FirmwareType)50, has no field named "50", so
        /// the result is null.
        /// </summary>
        public static CalreTecFirmwareAttribute GetAttribute(FirmwareType type)
        {
            return (CalreTecFirmwareAttribute)typeof(FirmwareType).GetField(type.ToString())?.GetCustomAttributes(typeof(CalreTecFirmwareAttribute), false).FirstOrDefault();
        }

        /// <summary>
        /// Null when the name is no member.
        /// </summary>
        public static CalreTecProductAttribute GetAttribute(string typeName)
        {
            // Name lookup is case-sensitive. Numeric text parses too, so "1" gives
            // AoProfessional's attribute, while an undefined number or an unknown name gives null.
            return Enum.TryParse(typeName, out FirmwareType type) && Enum.IsDefined(typeof(FirmwareType), type) ? GetAttribute(type) : null;
        }

        /// <summary>
        /// Members are tried in unsigned value order, which puts Unknown (-1) last, and the first
        /// one whose Id matches is returned. For example, 0xB001 gives CGM, 0x0000 falls through to
        /// Unknown, and an id that no member carries throws ArgumentException.
        /// </summary>
        public static FirmwareType GetFirmwareType(ushort id)
        {
            foreach (FirmwareType type in Enum.GetValues(typeof(FirmwareType)))
                if (GetAttribute(type).Id == id)
                    return type;
            // The id is formatted in decimal, so 0xB002 appears in the message as 45058.
            throw new ArgumentException(string.Format("Unknown firmware id: {0}.", id));
        }
    }
}
