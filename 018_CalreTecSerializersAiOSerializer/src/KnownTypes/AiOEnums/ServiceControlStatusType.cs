/*
 * Status codes sent through DataContract serialization. The contract name and namespace on the
 * enum decide how it is matched on the wire, so the receiving side must declare the same pair.
 */
using System.Runtime.Serialization;

namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums
{
    [DataContract(Name = "ServiceControlStatusType", Namespace = "http://www.devicevendor.example/Listener/2012/05")]
    public enum ServiceControlStatusType
    {
        /// <summary>
        /// DataContractSerializer writes each value by its member name and includes only members
        /// marked EnumMember, so a new status added without the attribute cannot be serialized.
        /// </summary>
        [EnumMember]
        ServiceStarted = 0,
        [EnumMember]
        Registered,
        [EnumMember]
        Unregistered,
        [EnumMember]
        CannotFindService,
        [EnumMember]
        CannotStartService,
        [EnumMember]
        UnsupportedServiceStatus,
        [EnumMember]
        CannotWriteToPipe,
        [EnumMember]
        ClientAlreadyInList,
        [EnumMember]
        ClientNotInList,
        [EnumMember]
        NotificationsRegistered,
        [EnumMember]
        CannotRegisterAiO_Notifications,
        [EnumMember]
        CannotRegisterDFU_Notifications,
        [EnumMember]
        NotificationsUnregistered,
        [EnumMember]
        CannotUnregisterAiO_Notifications,
        [EnumMember]
        CannotUnregisterDFU_Notifications,
        [EnumMember]
        CannotRegisterToNotifications,
        [EnumMember]
        CannotRegisterToNotificationsInvalidGuid,
        [EnumMember]
        CannotUnregisterFromNotification,
        /// <summary>
        /// Implicit numbering counts up from ServiceStarted's 0, so this last member is 18.
        /// </summary>
        [EnumMember]
        UnknownError
    }
}
