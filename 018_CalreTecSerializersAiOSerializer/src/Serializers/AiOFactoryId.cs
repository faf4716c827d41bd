namespace CalreTec.Serializers.AiOSerializer.Serializers
{
    public enum AiOFactoryId
    {
        /// <summary>
        /// These values are fixed numbers rather than positions, so members can be reordered
        /// without changing them.
        /// </summary>
        Init = 1100,
        Cog105 = 1105,
        Cog106 = 1106,
        MTX107 = 1107,
        MTX108 = 1108,
        InitBle = 2100,
        MTXBle108 = 2108,
        /// <summary>
        /// The common messages only, for looking up requests by name.
        /// </summary>
        SwitchMode = 1000
    }
}
