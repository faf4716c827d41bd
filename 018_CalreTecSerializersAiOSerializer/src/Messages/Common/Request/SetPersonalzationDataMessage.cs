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
///   The SetPersonalzationDataMessage message is used to set the personalization 
///   of the device wearer.
///   This message is used to set the wearers personalization. This includes the 
///   age, height and weight among other basic parametes of the subject
/// </summary>
[Export(typeof(IAiOMessageType))]
[ExportAiOMessageType((ushort)AiOMessageIDType.SetDevicePersonalizationSettings, typeof(SetPersonalzationDataMessage))]
[AiOSerializerMessage(AiOMessageIDType.SetDevicePersonalizationSettings, AiOMessageTypeType.RequestRequiringResponse)]
[Serializable]
public class SetPersonalzationDataMessage : DeviceAiOPersonalzationMessage
{


    #region public members
    /// <summary>
    ///   Initialize() member function converts a construction of a derived class
    ///   to the format used by the parent class.
    /// </summary>
    /// <param name="aiOMessage"> </param>
    public override void Initialize(AiOMessage aiOMessage)
    {

        // A null argument or one that is not a DeviceAiOPersonalzationMessage makes this cast or
        // the first read throw, leaving this instance unchanged.
        DeviceAiOPersonalzationMessage message = (DeviceAiOPersonalzationMessage)aiOMessage;

        // Each field is copied explicitly, so a new base-class field needs its own line here or it
        // silently keeps its default.
        Ethnicity = message.Ethnicity;
        FirstName = message.FirstName;
        Gender = message.Gender;
        HandBeingUsed = message.HandBeingUsed;
        Height = message.Height;
        LastName = message.LastName;
        Weight = message.Weight;
        YearOfBirth = message.YearOfBirth;

        // The generic parameters are copied too, so everything the wearer record carries reaches
        // the device.
        Param1 = message.Param1;
        Param2 = message.Param2;
        Param3 = message.Param3;
        Param4 = message.Param4;
    }
    #endregion public members




}
