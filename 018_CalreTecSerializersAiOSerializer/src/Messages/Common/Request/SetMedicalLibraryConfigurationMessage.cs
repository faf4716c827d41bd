using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using CalreTec.Serializers.AiOSerializer.Messages.Common.Response;

using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request;

/// <summary>
///   This message allows the host to set very specific MTX Medical Library parameters
/// </summary>
[Export(typeof(IAiOMessageType))]
[ExportAiOMessageType((ushort)AiOMessageIDType.SetMedicalLibraryConfiguration, typeof(SetMedicalLibraryConfigurationMessage))]
[AiOSerializerMessage(AiOMessageIDType.SetMedicalLibraryConfiguration, AiOMessageTypeType.RequestRequiringResponse)]
[Serializable]
public class
        SetMedicalLibraryConfigurationMessage : MedicalLibraryConfigurationMessage
{
    #region public members
    /// <summary>
    ///   Initialize() member function converts a construction of a derived class
    ///   to the format used by the parent class.
    /// </summary>
    /// <param name="aiOMessage"> </param>
    public override void Initialize(AiOMessage aiOMessage)
    {

        // The cast throws InvalidCastException unless the argument is a
        // MedicalLibraryConfigurationMessage or a subclass of it; a null argument passes the cast
        // and then throws NullReferenceException on the first read.
        MedicalLibraryConfigurationMessage q = (MedicalLibraryConfigurationMessage)aiOMessage;

        // Every configuration field is copied one by one, so a field added to the base class stays
        // at its default here until a line is added for it.
        MinGoodR = q.MinGoodR;
        MinGoodG = q.MinGoodG;
        MinGoodB = q.MinGoodB;

        MaxGoodR = q.MaxGoodR;
        MaxGoodG = q.MaxGoodG;
        MaxGoodB = q.MaxGoodB;

        OriginalWeightR = q.OriginalWeightR;
        FluctuationWeightR = q.FluctuationWeightR;
        OriginalWeightG = q.OriginalWeightG;
        FluctuationWeightG = q.FluctuationWeightG;
        OriginalWeightB = q.OriginalWeightB;
        FluctuationWeightB = q.FluctuationWeightB;

        // The settings are grouped per colour channel (R, G, B); keep each group complete when
        // adding or removing a channel setting.
        MaxAllowedQuadrantDiscrepancy = q.MaxAllowedQuadrantDiscrepancy;

        AutoLightTargetR = q.AutoLightTargetR;
        AutoLightTargetG = q.AutoLightTargetG;
        AutoLightTargetB = q.AutoLightTargetB;
        AutoLightActive = q.AutoLightActive;
        FramesToWaitBeforeAutoLight = q.FramesToWaitBeforeAutoLight;
        AutoLightResolution = q.AutoLightResolution;
        AutoLightTargetRadius = q.AutoLightTargetRadius;

        MaxReLowerThresholdR = q.MaxReLowerThresholdR;
        MaxReLowerThresholdG = q.MaxReLowerThresholdG;
        MaxReLowerThresholdB = q.MaxReLowerThresholdB;

        MaxReUpperThresholdR = q.MaxReUpperThresholdR;
        MaxReUpperThresholdG = q.MaxReUpperThresholdG;
        MaxReUpperThresholdB = q.MaxReUpperThresholdB;

        HistogramWidthEdgeThreshold = q.HistogramWidthEdgeThreshold;
        SpO2Discrepancy = q.SpO2Discrepancy;

        AvgSphericalQuadHistogramScanStartR = q.AvgSphericalQuadHistogramScanStartR;
        AvgSphericalQuadHistogramScanStopR = q.AvgSphericalQuadHistogramScanStopR;
        AvgSphericalQuadHistogramScanStartG = q.AvgSphericalQuadHistogramScanStartG;
        AvgSphericalQuadHistogramScanStopG = q.AvgSphericalQuadHistogramScanStopG;
        AvgSphericalQuadHistogramScanStartB = q.AvgSphericalQuadHistogramScanStartB;
        AvgSphericalQuadHistogramScanStopB = q.AvgSphericalQuadHistogramScanStopB;

        CycleHistogramDynamicRange = q.CycleHistogramDynamicRange;

        BloodPressureSensitivity = q.BloodPressureSensitivity;

        Led740NmIntensity = q.Led740NmIntensity;
        Led940NmIntensity = q.Led940NmIntensity;
        Led850NmIntensity = q.Led850NmIntensity;
        Led625NmIntensity = q.Led625NmIntensity;

        // Array or reference-typed members would be shared with the source message, not
        // duplicated.
        TensorTipPerfusion = q.TensorTipPerfusion;
        Param2 = q.Param2;
        Param3 = q.Param3;
        Param4 = q.Param4;
        Param5 = q.Param5;
        Param6 = q.Param6;
    }
    #endregion public members
}
