/*
 * Current result entry with a float value; the legacy result entry stores a ushort.
 */
using System.Runtime.InteropServices;

namespace calretec.datadictionary.DataDictCommon
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MedLibResultType
    {
        public MedLibParameter Parameter;
        public float Value;
        public MedlibErrorType Error;
    }
}
