/*
 * Holds a read section's handler, which takes its header and object sheets plus the current value,
 * returns the header and outputs the rebuilt value.
 */
using System;
using OfficeOpenXml;
using calretec.datadictionary.DataDictCommon;

namespace calretec.datadictionary.Converters.Excel
{
    internal class DataDictionarySectionFromExcell : DataDictionarySectionBase
    {
        public delegate DataDictionaryHeader SheetReader(ExcelWorksheet headerSheet, ExcelWorksheet objectSheet, Object input, out object output);

        public SheetReader Handler { get; set; }
    }
}
