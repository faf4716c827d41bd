/*
 * Enumerates the supported data dictionary versions. Each member carries a dotted four-part
 * version string in DescriptionAttribute and a DataDictionaryDescription holding an empty string
 * and 0.0.0.0.
 */
namespace calretec.datadictionary
{
    /// <summary>
    /// List of supported Data Dictionary versions
    /// </summary>
    public enum DataDictionaryVersion
    {
        /// <summary>
        /// None has value 0, so a default DataDictionaryVersion reads as None.
        /// </summary>
        [System.ComponentModel.Description("0.0.0.0")]
        [DataDictionaryDescription("", "0.0.0.0")]
        None,

        [System.ComponentModel.Description("1.05.0.0")]
        [DataDictionaryDescription("", "0.0.0.0")]
        Cog105,

        [System.ComponentModel.Description("1.06.0.0")]
        [DataDictionaryDescription("", "0.0.0.0")]
        Cog106,

        [System.ComponentModel.Description("1.07.0.0")]
        [DataDictionaryDescription("", "0.0.0.0")]
        Mtx107,

        [System.ComponentModel.Description("1.08.0.0")]
        [DataDictionaryDescription("", "0.0.0.0")]
        Mtx108,
    }
}
