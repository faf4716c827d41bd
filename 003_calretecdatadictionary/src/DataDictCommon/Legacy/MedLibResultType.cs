using System.Runtime.InteropServices;
using calretec.datadictionary.COG._105;

namespace calretec.datadictionary.DataDictCommon.Legacy
{
    /// <summary>
    /// Result numbered by LegacyCOGMedLibParameter, with an integral value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MedLibResultType
    {
        public LegacyCOGMedLibParameter Parameter;
        public ushort Value;
        public MedlibErrorType Error;
    }
}
