/*
 * Version 105 handlers for the Excel conversion. Each casts the untyped section object to the
 * bundle array type declared in the version 105 record, then hands it to the generic struct reader
 * or writer. A cast that does not match the record's element type throws InvalidCastException.
 */
using calretec.datadictionary.DataDictCommon;
using calretec.datadictionary.COG._105;
using OfficeOpenXml;

namespace calretec.datadictionary.Converters.Excel
{
    partial class Cog105SectionsProvider
    {
        /// <summary>
        /// Version 105 keeps the legacy sample vector elements, which the base reader reads but the
        /// base writer does not write.
        /// </summary>
        protected override void SampleVectorManagementsToSheet(ExcelWorksheet headerSheet, DataDictionaryHeader header,
                                                               ExcelWorksheet objectSheet, object o)
        {
            // The legacy element type of version 105 is required here; an array of the current
            // type would not cast.
            var d = (DataDictionaryElementBundle<DataDictionaryHeader, DataDictCommon.Legacy.MEDLIB_CBP_SampleVectorManagementType>[]) o;
            ComplicatedStructToSheet(headerSheet, header, objectSheet, d);
        }

        /// <summary>
        /// The returned header is empty, because a repeated section keeps a header in each element,
        /// and ComplicatedStructFromSheet returns those headers inside result.
        /// </summary>
        private DataDictionaryHeader HistoryFromSheetForMtx(ExcelWorksheet headerSheet, ExcelWorksheet objectSheet,
                                                            object o, out object result)
        {
            // COG-specific history elements with a ushort result bit field.
            var obj = (DataDictionaryElementBundle<DataDictionaryHeader, AIO_DEF_COG_ResultHistoryType>[]) o;
            ComplicatedStructFromSheet(headerSheet, objectSheet, obj, out result);
            return new DataDictionaryHeader();
        }

        /// <summary>
        /// Writes each history element with its header; the section header passes through
        /// unchanged.
        /// </summary>
        private void HistoryToSheetForMtx(ExcelWorksheet headerSheet, DataDictionaryHeader header, ExcelWorksheet objectSheet, object o)
        {
            var obj = (DataDictionaryElementBundle<DataDictionaryHeader, AIO_DEF_COG_ResultHistoryType>[]) o;
            ComplicatedStructToSheet(headerSheet, header, objectSheet, obj);
        }
    }
}
