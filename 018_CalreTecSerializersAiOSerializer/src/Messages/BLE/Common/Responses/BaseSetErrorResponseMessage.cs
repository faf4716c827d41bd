/*
 * Gives set responses a shared base carrying one ErrorCodeType value at parameter 0. It has no ID
 * or export attributes, so subclasses such as SetVirtualArmCuffResponseMessage supply the
 * registration.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;

namespace CalreTec.Serializers.AiOSerializer.Messages.BLE.Common.Responses {
    [Serializable()]
    public class BaseSetErrorResponseMessage : AiOMessage {
        /// <summary>
        /// Response code for the set request 
        /// </summary>
        [XmlElement("ErrorCode")]
        [CommParameter(0)]
        public ErrorCodeType errorCode;
        [DataMember(IsRequired = false, Name = "errorCode", Order = 10)]
        public ErrorCodeType ErrorCode { get => errorCode; private set => errorCode = value; }
    }
}
