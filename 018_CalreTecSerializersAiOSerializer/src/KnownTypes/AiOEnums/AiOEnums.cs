/*
 * Two plain enums: PropertyVisualizerType numbers its six values implicitly, and Section gives
 * each of its seven values an explicit integer.
 */
namespace CalreTec.Serializers.AiOSerializer.KnownTypes.AiOEnums
{
    public enum PropertyVisualizerType
    {
        Bool = 0,
        /// <summary>
        /// Enum through Result take 1 to 5, counting up from Bool's explicit 0.
        /// </summary>
        Enum,
        Range,
        String,
        DateTime,
        Result
    }
    
    public enum Section
    {
        Hemodynamics = 0,
        Chemistry = 1,
        ABG = 2,
        CBC = 3,
        Quality = 4,
        Domain = 5,
        Frame = 6
    }
}
