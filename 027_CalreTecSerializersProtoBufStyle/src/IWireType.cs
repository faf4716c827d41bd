namespace CalreTec.Serializers.ProtoBufStyle
{
    /// <summary>
    /// Marks a type exported with a wire type code, so the serializer can write and read it.
    /// </summary>
    public interface IWireType
    {
    }
}
