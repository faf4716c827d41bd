/*
 * Registers an empty response message under SecuredDSP_Response, so all of its content and
 * behaviour come from AiOMessage.
 */
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using  CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer;


namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Response
{
    /// <summary>
    /// Both [Serializable] and the fully qualified MEF export apply to the class, even though it
    /// declares no members of its own.
    /// </summary>
    [Serializable]
    [System.Composition.Export(typeof(IAiOMessage.IAiOMessageType))]
    [ExportAiOMessageType((int)AiOMessageIDType.SecuredDSP_Response, typeof(SecuredDSPMessage))]
    [AiOSerializerMessage(AiOMessageIDType.SecuredDSP_Response)]

    public class SecuredDSPMessage : AiOMessage
    {

    }
}
