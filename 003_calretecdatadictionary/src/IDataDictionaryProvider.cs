namespace calretec.datadictionary
{
    /// <summary>
    /// Interface to create the corresponding Data Dictionary structures
    /// </summary>
    public interface IDataDictionaryProvider
    {
        /// <summary>
        /// Deserialize a Data Dictionary array of bytes and converts it to a Data Dictionary structure
        /// corresponding to the requested Data Dictionary version
        /// </summary>
        /// <param name="data">Array of bytes to deserialize</param>
        /// <param name="dataDictionaryVersion">Data Dictionary version of the resuming structure</param>
        /// <returns>Requested Data Dictionary structure</returns>
        object GetDataDictionary(byte[] data, DataDictionaryVersion dataDictionaryVersion);

        /// <summary>
        /// Deserialize a Data Dictionary array of bytes and converts it to a Data Dictionary structure
        /// corresponding to the requested Data Dictionary version
        /// </summary>
        /// <param name="data">Array of bytes to deserialize</param>
        /// <param name="dataDictionaryVersion">Data Dictionary version of the resuming structure</param>
        /// <returns>Requested Data Dictionary structure</returns>
        object GetDataDictionary(byte[] data, string dataDictionaryVersion);

        /// <summary>
        /// Creates a Data Dictionary structure
        /// corresponding to the requested Data Dictionary version
        /// </summary>
        /// <param name="dataDictionaryVersion">Data Dictionary version of the resuming structure</param>
        object GetDataDictionary(DataDictionaryVersion dataDictionaryVersion);
    }
}
