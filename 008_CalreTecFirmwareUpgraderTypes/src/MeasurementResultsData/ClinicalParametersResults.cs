/*
 * Holds one clinical parameter result as public ushort fields Result, Age, Active, Min and Max,
 * plus a Quality of the aliased MedLibResultQuality type.
 */
using AiODataSerializer = CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes.MedLibResultQuality;

namespace CalreTec.FirmwareUpgrader.Types.MeasurementResultsData
{
    public class ClinicalParametersResults
    {
        public ushort Result;
        public ushort Age;
        public AiODataSerializer Quality;
        public ushort Active;
        public ushort Min;
        public ushort Max;
    }
}
