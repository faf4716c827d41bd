/*
 * Defines the PerformMaintenance request, which expects a reply and carries three parameters: a
 * maintenance kind plus 16-bit and 32-bit general-purpose numbers.
 */
using System;
using System.Xml.Serialization;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request
{
    [Serializable()]
    [System.Composition.Export(typeof(IAiOMessageType))]
    [ExportAiOMessageType((ushort)AiOMessageIDType.PerformMaintenance, typeof(PerformMaintenanceMessage))]
    [AiOSerializerMessage(AiOMessageIDType.PerformMaintenance, AiOMessageTypeType.RequestRequiringResponse)]
    public class PerformMaintenanceMessage : AiOMessage
    {
        /// <summary>
        /// The three fields carry CommParameter indices 0, 1 and 2, in the same order as they are
        /// declared.
        /// </summary>
        [CommParameter(0)]
        public DataDictMaintenanceType maintenanceType;
        [CommParameter(1)]
        public UInt16 genericParm16;
        [CommParameter(2)]
        public UInt32 genericParm32;

        /// <summary>
        /// The virtual properties read and write the public fields directly, with no checks, so
        /// setting the field or the property changes the same state.
        /// </summary>
        public virtual DataDictMaintenanceType MaintenanceType { get => maintenanceType; set => maintenanceType = value; }
        public virtual UInt16 GenericParm16 { get => genericParm16; set => genericParm16 = value; }
        public virtual UInt32 GenericParm32 { get => genericParm32; set => genericParm32 = value; }
    }
}
