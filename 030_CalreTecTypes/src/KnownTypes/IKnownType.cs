namespace CalreTec.Types.KnownTypes
{
    /// <summary>
    /// Marker of the parts that KnownTypes collects: each export's runtime type is a known type.
    /// </summary>
    public interface IKnownType
    {
    }
}
