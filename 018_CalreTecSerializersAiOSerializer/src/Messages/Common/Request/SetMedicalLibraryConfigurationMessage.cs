/*
 * Request that sends Medical Library configuration values to the device. It adds no fields of its
 * own and reuses every member of MedicalLibraryConfigurationMessage. Its only method, Initialize,
 * copies the settings from another instance of that type into this one, so a response object or a
 * built configuration can be turned into this request before it is sent. The attributes register
 * it under SetMedicalLibraryConfiguration as a request that needs a response.
 */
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

        // The cast accepts any MedicalLibraryConfigurationMessage, including this class. Any other
        // message type throws InvalidCastException. A null argument passes the cast and then
        // throws NullReferenceException on the first copy below.
        MedicalLibraryConfigurationMessage message = (MedicalLibraryConfigurationMessage)aiOMessage;

        // The lower good limits come first and the upper limits follow, with one value per R, G
        // and B channel.
        MinGoodR = message.MinGoodR;
        MinGoodG = message.MinGoodG;
        MinGoodB = message.MinGoodB;

        MaxGoodR = message.MaxGoodR;
        MaxGoodG = message.MaxGoodG;
        MaxGoodB = message.MaxGoodB;

        // Each channel has an original and a fluctuation weight, copied here as pairs.
        OriginalWeightR = message.OriginalWeightR;
        FluctuationWeightR = message.FluctuationWeightR;
        OriginalWeightG = message.OriginalWeightG;
        FluctuationWeightG = message.FluctuationWeightG;
        OriginalWeightB = message.OriginalWeightB;
        FluctuationWeightB = message.FluctuationWeightB;

        // Any member not assigned in this method keeps the value it already had in this instance.
        MaxAllowedQuadrantDiscrepancy = message.MaxAllowedQuadrantDiscrepancy;

        // These are the auto-light settings, three per-channel targets followed by the flag, frame
        // delay, resolution and radius.
        AutoLightTargetR = message.AutoLightTargetR;
        AutoLightTargetG = message.AutoLightTargetG;
        AutoLightTargetB = message.AutoLightTargetB;
        AutoLightActive = message.AutoLightActive;
        FramesToWaitBeforeAutoLight = message.FramesToWaitBeforeAutoLight;
        AutoLightResolution = message.AutoLightResolution;
        AutoLightTargetRadius = message.AutoLightTargetRadius;

        // These are the lower and upper thresholds, one for each colour channel.
        MaxReLowerThresholdR = message.MaxReLowerThresholdR;
        MaxReLowerThresholdG = message.MaxReLowerThresholdG;
        MaxReLowerThresholdB = message.MaxReLowerThresholdB;

        MaxReUpperThresholdR = message.MaxReUpperThresholdR;
        MaxReUpperThresholdG = message.MaxReUpperThresholdG;
        MaxReUpperThresholdB = message.MaxReUpperThresholdB;

        HistogramWidthEdgeThreshold = message.HistogramWidthEdgeThreshold;
        SpO2Discrepancy = message.SpO2Discrepancy;

        // These are the histogram scan start and stop pairs for the R, G and B channels.
        AvgSphericalQuadHistogramScanStartR = message.AvgSphericalQuadHistogramScanStartR;
        AvgSphericalQuadHistogramScanStopR = message.AvgSphericalQuadHistogramScanStopR;
        AvgSphericalQuadHistogramScanStartG = message.AvgSphericalQuadHistogramScanStartG;
        AvgSphericalQuadHistogramScanStopG = message.AvgSphericalQuadHistogramScanStopG;
        AvgSphericalQuadHistogramScanStartB = message.AvgSphericalQuadHistogramScanStartB;
        AvgSphericalQuadHistogramScanStopB = message.AvgSphericalQuadHistogramScanStopB;

        CycleHistogramDynamicRange = message.CycleHistogramDynamicRange;

        BloodPressureSensitivity = message.BloodPressureSensitivity;

        // The four LED intensities are copied one to one by wavelength.
        Led740NmIntensity = message.Led740NmIntensity;
        Led940NmIntensity = message.Led940NmIntensity;
        Led850NmIntensity = message.Led850NmIntensity;
        Led625NmIntensity = message.Led625NmIntensity;

        // The generic slots copied here are Param2 through Param6.
        TensorTipPerfusion = message.TensorTipPerfusion;
        Param2 = message.Param2;
        Param3 = message.Param3;
        Param4 = message.Param4;
        Param5 = message.Param5;
        Param6 = message.Param6;
    }
    #endregion public members
}
