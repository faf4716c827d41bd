/*
 * Defines the four end-of-cycle report choices as ushort values 0 to 3. Data contract
 * serialization exposes them under the namespace set on the attribute, and NoReport is the
 * default.
 */
using System.Runtime.Serialization;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    [DataContract(Namespace = "http://www.calretec.com/Manager/2012/05")]
    public enum EndOfCycleReportType : ushort
    {
        [EnumMember]
        NoReport = 0,
        [EnumMember]
        EmptyReport = 1,
        [EnumMember]
        ReportWithResults = 2,
        [EnumMember]
        ReportWithResultsAndPPW = 3,
    }
}
