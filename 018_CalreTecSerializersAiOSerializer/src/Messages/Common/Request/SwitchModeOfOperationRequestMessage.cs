/*
 * Request that tells the device which startup application to switch to, sending a
 * StartupApplicationType and a Guid as CommParameter 0 and 1. It is marked as a request that needs
 * no response. Virtual properties wrap the two fields under DataMember names, and ToString prints
 * both values on separate lines.
 */
using System;
using System.Composition;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

namespace CalreTec.Serializers.AiOSerializer.Messages.Common.Request;

/// <summary>
///   This message changes the device mode to the bootloader
/// </summary>
[Serializable]
[Export(typeof(IAiOMessageType))]
[ExportAiOMessageType((ushort)AiOMessageIDType.SwitchModeOfOperation, typeof(SwitchModeOfOperationRequestMessage))]
[AiOSerializerMessage(AiOMessageIDType.SwitchModeOfOperation, AiOMessageTypeType.RequestNotRequiringResponse)]
public class SwitchModeOfOperationRequestMessage : AiOMessage // NO need for session ID here
{


    #region Public members
    /// <summary>
    ///   Startup Application
    /// </summary>
    [CommParameter(0)]
    public StartupApplicationType startupApplication;

    /// <summary>
    ///   DFU Authentication
    /// </summary>
    [CommParameter(1)]
    public Guid dfuAuthentication;
    #endregion public members

    #region Properties
    /// <summary>
    /// Because the property is virtual, a derived class can override it and change what ToString
    /// reports.
    /// </summary>
    [DataMember(IsRequired = false, Name = "StartupApplication", Order = 10)]
    public virtual StartupApplicationType StartupApplication
    {
        get { return startupApplication; }
        set { startupApplication = value; }
    }

    /// <summary>
    /// The DataMember name DFU_Authentication is not the same as the property name
    /// DFUAuthentication.
    /// </summary>
    [DataMember(IsRequired = false, Name = "DFU_Authentication", Order = 20)]
    public virtual Guid DFUAuthentication
    {
        get { return dfuAuthentication; }
        set { dfuAuthentication = value; }
    }
    #endregion Properties

    #region ToString member

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder(string.Empty);

        // Each line ends with "\n" and not with AppendLine, so the output does not depend on the
        // platform newline.
        sb.Append("StartupApplication : " + StartupApplication + "\n");
        // A Guid formats here in its default hyphenated form of 32 hex digits.
        sb.Append("DFU_Authentication : " + DFUAuthentication + "\n");

        return sb.ToString();
    }
    #endregion ToString member
}
