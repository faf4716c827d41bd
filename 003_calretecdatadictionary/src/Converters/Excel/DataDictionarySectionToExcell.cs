/*
 * Holds a write section's handler, which receives the header sheet, the section header, the object
 * sheet and the value to write.
 */
using System;
using OfficeOpenXml;
using calretec.datadictionary.DataDictCommon;

namespace calretec.datadictionary.Converters.Excel
{
    internal class DataDictionarySectionToExcell : DataDictionarySectionBase
    {
        public Action<ExcelWorksheet, DataDictionaryHeader, ExcelWorksheet, Object> Handler { get; set; }
    }
}
