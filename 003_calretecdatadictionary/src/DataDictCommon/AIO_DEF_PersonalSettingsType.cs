/*
 * Packed settings block. The section validator applies the Range attributes and rejects Volume or
 * Brightness above 10.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

namespace calretec.datadictionary.DataDictCommon
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AIO_DEF_PersonalSettingsType
    {
        [Range(0, 10)]
        public byte Volume;

        [Range(0, 10)]
        public byte Brightness;

        public ushort LanguageId;
    }
}
