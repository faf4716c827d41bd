using calretec.datadictionary.Converters.Excel;

namespace calretec.datadictionary
{
    /// <summary>
    /// Interface to create the corresponding Data Dictionary structures
    /// </summary>
    public interface IDataDictionaryFactory : IExcelConvertable
    {
        /// <summary>
        /// Serialize a Data Dictionary structure given as a parameter to an array of bytes
        /// </summary>
        /// <param name="dataDictionary">Data dictionary to serialize</param>
        /// <returns>array of bytes corresponding to the provided Data Dictionary structure</returns>
        byte[] DataDictionaryToByteArray(object dataDictionary);

        /// <summary>
        /// Deserialize a Data Dictionary array of bytes and converts it to a Data Dictionary structure
        /// corresponding to the requested Data Dictionary version
        /// </summary>
        /// <param name="data">Array of bytes to deserialize</param>
        /// <param name="dataDictionaryVersion">Data Dictionary version of the resuming structure</param>
        object GetDataDictionary(byte[] data, DataDictionaryVersion dataDictionaryVersion);

        /// <summary>
        /// Deserialize a Data Dictionary array of bytes and converts it to a Data Dictionary structure
        /// corresponding to the requested Data Dictionary version
        /// </summary>
        /// <param name="data">Array of bytes to deserialize</param>
        /// <param name="dataDictionaryVersion">Data Dictionary version of the resuming structure</param>
        object GetDataDictionary(byte[] data, string dataDictionaryVersion);

        /// <summary>
        /// Converts a Data Dictionary structure to the corresponding destination Data Dictionary structure
        /// corresponding to the requested Data Dictionary version
        /// </summary>
        /// <param name="sourceDataDictionary">Data Dictionary version of the source structure</param>
        /// <param name="destinationDataDictionaryVersion">Data Dictionary version of the resulting structure</param>
        object Convert(object sourceDataDictionary, DataDictionaryVersion destinationDataDictionaryVersion);

        /// <summary>
        /// String form of the destination version; it should name the same versions as the
        /// DataDictionaryVersion descriptions.
        /// </summary>
        object Convert(object sourceDataDictionary, string destinationDataDictionaryVersion);

        /// <summary>
        /// Converts a Data Dictionary file (on its serialized format) to another Data Dictionary file
        /// (on its serialized format) corresponding to the requested Data Dictionary version
        /// </summary>
        /// <param name="sourceFile">Source file path to access the source Data Dictionary file</param>
        /// <param name="sourceDataDictionaryVersion">Data Dictionary version of the source Data Dictionary
        /// file in 'PC-COG Data Dictionary format'</param>
        /// <param name="destFile">Destination file path used to save the resulting Data Dictionary file</param>
        /// <param name="destDataDictionaryVersion">Data Dictionary version of the resulting Data Dictionary
        /// file in 'PC-COG Data Dictionary format'</param>
        void Convert(string sourceFile,
                     DataDictionaryVersion sourceDataDictionaryVersion,
                     string destFile,
                     DataDictionaryVersion destDataDictionaryVersion);

        /// <summary>
        /// Builds a new structure for the given version without input bytes, unlike the byte-array
        /// overloads.
        /// </summary>
        object GetDataDictionary(DataDictionaryVersion dataDictionaryVersion);

        /// <summary>
        /// Same as the two-argument Convert, but the flag chooses whether the result is validated;
        /// pass false only when an invalid intermediate is acceptable.
        /// </summary>
        object Convert(object sourceDataDictionary, DataDictionaryVersion destinationDataDictionaryVersion, bool validate);
    }
}
