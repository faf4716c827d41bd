/*
 * Version 106 handlers for the Excel conversion. Each casts the untyped section object to the
 * current bundle array types of the version 106 record, then passes it to the generic struct
 * reader or writer. A wrong element type throws InvalidCastException, because arrays of different
 * struct types do not convert.
 */
using calretec.datadictionary.DataDictCommon;
using OfficeOpenXml;

namespace calretec.datadictionary.Converters.Excel
{
    partial class Cog106SectionsProvider
    {
        /// <summary>
        /// Version 106 sample vector elements are MEDLIB_CBP_SampleVectorManagementType, not the
        /// legacy type the base reader expects.
        /// </summary>
        protected override DataDictionaryHeader SampleVectorManagementsFromSheet(ExcelWorksheet headerSheet, ExcelWorksheet objectSheet,
                                                                                 object o, out object result)
        {
            var obj = (DataDictionaryElementBundle<DataDictionaryHeader, MEDLIB_CBP_SampleVectorManagementType>[]) o;
            ComplicatedStructFromSheet(headerSheet, objectSheet, obj, out result);
            // The returned header is empty, because each element's header is read into result by
            // ComplicatedStructFromSheet.
            return new DataDictionaryHeader();
        }

        private DataDictionaryHeader HistoryFromSheetForMtx(ExcelWorksheet headerSheet, ExcelWorksheet objectSheet,
                                                            object o, out object result)
        {
            // Shared history type with a ulong result bit field, as declared in the version 106
            // record.
            var obj = (DataDictionaryElementBundle<DataDictionaryHeader, AIO_DEF_ResultHistoryType>[]) o;
            ComplicatedStructFromSheet(headerSheet, objectSheet, obj, out result);
            // The returned header is empty, because each element's header comes back inside
            // result.
            return new DataDictionaryHeader();
        }

        private void HistoryToSheetForMtx(ExcelWorksheet headerSheet, DataDictionaryHeader header, ExcelWorksheet objectSheet, object o)
        {
            // Writes each history element with its header; the section header passes through
            // unchanged.
            var obj = (DataDictionaryElementBundle<DataDictionaryHeader, AIO_DEF_ResultHistoryType>[]) o;
            ComplicatedStructToSheet(headerSheet, header, objectSheet, obj);
        }
    }
}
