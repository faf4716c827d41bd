/*
 * Defines an empty request registered under the GetInitializeSecuredDSP ID and exported under
 * IAiOMessageType.
 */
using System;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request
{
    /// <summary>
    /// It is one of the few requests here marked RequestNotRequiringResponse, so it is declared as
    /// needing no reply, unlike the DSP power requests.
    /// </summary>
    [Serializable()]
    [System.Composition.Export(typeof(IAiOMessageType))]
    [ExportAiOMessageType((ushort)AiOMessageIDType.GetInitializeSecuredDSP, typeof(InitializeSecuredDSPRequest))]
    [CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes.AiOSerializerMessage(AiOMessageIDType.GetInitializeSecuredDSP, AiOMessageTypeType.RequestNotRequiringResponse)]
    public class InitializeSecuredDSPRequest : AiOMessage
    {
    }
}
