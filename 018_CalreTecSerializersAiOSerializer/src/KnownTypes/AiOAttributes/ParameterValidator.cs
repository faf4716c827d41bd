namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes
{
    /// <summary>
    /// Parameter checks shared by the result messages.
    /// </summary>
    public static class ParameterValidator
    {
    }
}
