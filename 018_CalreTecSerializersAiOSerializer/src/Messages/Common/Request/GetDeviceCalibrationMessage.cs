/*
 * Defines an empty, [Serializable] request for the GetDeviceCalibration ID and exports it under
 * IAiOMessageType.
 */
using System;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request
{
    /// <summary>
    /// No message kind is passed to the attribute; the set counterpart passes
    /// RequestRequiringResponse.
    /// </summary>
    [Serializable()]
    [AiOSerializer.KnownTypes.AiOAttributes.AiOSerializerMessage(AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetDeviceCalibration)]
    [System.Composition.Export(typeof(IAiOMessageType))]
    [ExportAiOMessageType((ushort)AiOSerializer.KnownTypes.AiOEnums.AiOMessageIDType.GetDeviceCalibration, typeof(GetDeviceCalibrationMessage))]
    public class GetDeviceCalibrationMessage : AiOMessage
    {
    }
}
