using calretec.datadictionary.DataDictCommon;

namespace calretec.datadictionary.Converters.Excel
{
    /// <summary>
    /// One section of a workbook: its two sheets and the data dictionary header and object they
    /// hold. Sections of repeated elements set no Header.
    /// </summary>
    internal abstract class DataDictionarySectionBase
    {
        public string HeaderSheetName { get; set; }

        public string ObjectSheetName { get; set; }

        public DataDictionaryHeader Header { get; set; }

        public object Object { get; set; }

        public bool OnlyForCogOperationMode { get; set; }
    }
}
