/*
 * Declares a two-way conversion between a data dictionary object and an Excel file at a given
 * path.
 */
namespace calretec.datadictionary.Converters.Excel
{
    public interface IExcelConvertable
    {
        void ConvertDataDictionaryToExcel(object dataDictionary, DataDictionaryVersion dataDictionaryVersion, string filePath);

        object ConvertExcelToDataDictionary(string filePath);
    }
}
