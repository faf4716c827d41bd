/*
 * Int event codes 0x8000, 0x8001 and 0x8004, serialized under a fixed data-contract name and
 * namespace. 0x8002 and 0x8003 have no member.
 */
using System.Runtime.Serialization;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums
{
    [DataContract(Name = "DeviceManagementEventType", Namespace = "http://www.calretec.example/Listener/2012/05")]
    public enum DeviceManagementEventType :  int
    {
        [EnumMember]
        DeviceArrival = 0x8000, //32768
        [EnumMember]
        DeviceQueryRemove = 0x8001, //32769
        [EnumMember]
        DeviceRemoveComplete = 0x8004, //32772
    }
}
