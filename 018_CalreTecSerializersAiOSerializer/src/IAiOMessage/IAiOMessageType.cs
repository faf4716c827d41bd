namespace CalreTec.Serializers.AiOSerializer.IAiOMessage
{
    /// <summary>
    /// Export contracts of the message sets; each AiOFactoryId collects the messages exported under
    /// its contracts.
    /// </summary>
    public interface IAiOMessageType { }

    public interface IAiOMessageTypeInit : IAiOMessageType { }

    public interface IAiOMessageTypeCog : IAiOMessageType { }

    public interface IAiOMessageTypeMTX : IAiOMessageType { }

    public interface IAiOMessageTypeDD105 : IAiOMessageType { }

    public interface IAiOMessageTypeDD106 : IAiOMessageType { }

    public interface IAiOMessageTypeDD107 : IAiOMessageType { }

    public interface IAiOMessageTypeDD108 : IAiOMessageType { }

    public interface IAiOMessageTypeInit_BLE : IAiOMessageType { }

    public interface IAiOMessageTypeMTX_BLE : IAiOMessageType { }
}
