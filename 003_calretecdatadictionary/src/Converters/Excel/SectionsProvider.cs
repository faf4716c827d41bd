/*
 * Base for the version-specific section providers: subclasses list the sections, and this class
 * supplies the shared handlers that move dictionary parts to and from worksheets. Export handlers
 * use reflection over public instance fields sorted by metadata token. A single structure becomes
 * one row per field, and an array of DataDictionaryElementBundle becomes one row per element with
 * one column per scalar or array item. Import handlers for bundle arrays delegate to
 * ComplicatedStructFromSheet and return a default header. The LastMeasurementResult import keeps
 * its object and rebuilds only the header, from A1 and a CRC16 of the object's marshalled bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using calretec.datadictionary.DataDictCommon;
using CalreTec.Cryptography.CRC;
using OfficeOpenXml;
using System.Reflection;
using System.Runtime.InteropServices;

namespace calretec.datadictionary.Converters.Excel
{
    abstract partial class SectionsProvider : ISectionsProvider
    {
        #region ToExcell
            public abstract List<DataDictionarySectionToExcell> GetToExcellSections(object dataDictionary);
        #endregion

        #region FromExcell
            public abstract List<DataDictionarySectionFromExcell> GetFromExcellSections(object dataDictionary);

            #region SampleVectorManagements
            /// <summary>
            /// Virtual so that a provider can substitute its own element type; this version casts
            /// to the Legacy layout, and any other array type throws InvalidCastException.
            /// </summary>
            protected virtual DataDictionaryHeader SampleVectorManagementsFromSheet(ExcelWorksheet headerSheet,
                                                                             ExcelWorksheet objectSheet,
                                                                             object o, out object result)
            {
                var obj = (DataDictionaryElementBundle<DataDictionaryHeader,
                    DataDictCommon.Legacy.MEDLIB_CBP_SampleVectorManagementType>[]) o;

                ComplicatedStructFromSheet(headerSheet, objectSheet, obj, out result);
                return new DataDictionaryHeader();
            }
            #endregion
        #endregion

        #region Common Functions
            protected DataDictionaryHeader ReadDataDictionaryHeader(ExcelWorksheet headerSheet, object o, int startRow = 1)
            {
                // Convert.ChangeType turns the cell value into a ushort: a numeric 3, read as 3.0,
                // becomes 3; an empty cell throws InvalidCastException; and a value below 0 or
                // above 65535 throws OverflowException.
                var validity = (ushort)Convert.ChangeType(headerSheet.Cells[startRow, 1].Value, typeof(ushort));
           
                var bytes = StructToByteArray(o);
                // The CRC comes from the object passed in, not from the sheet, so it always
                // matches that object's marshalled bytes.
                var crc = CRC.CalculateCRC16(bytes);

                return new DataDictionaryHeader()
                       {
                           CRC = crc,
                           Validity = validity
                       };
            }
        #endregion
         
        #region Samples
            protected DataDictionaryHeader SamplesFromSheet(ExcelWorksheet headerSheet, ExcelWorksheet objectSheet,
                                                                     object o, out object result)
            {
                var obj = (DataDictionaryElementBundle<DataDictionaryHeader,
                    MEDLIB_CBP_SampleType>[]) o;

                ComplicatedStructFromSheet(headerSheet, objectSheet, obj, out result);
                // Returns a default header; the data read is delivered only through result.
                return new DataDictionaryHeader();
            }
        #endregion

        #region MeasurementLogs
            protected DataDictionaryHeader MeasurementLogsFromSheet(ExcelWorksheet headerSheet, ExcelWorksheet objectSheet,
                                                     object o, out object result)
            {
                var obj = (DataDictionaryElementBundle<DataDictionaryHeader,
                    MEDLIB_CBP_MeasurementLogEntryType>[]) o;

                ComplicatedStructFromSheet(headerSheet, objectSheet, obj, out result);
                return new DataDictionaryHeader();
            }
        #endregion

        #region LastMeasurementResult
            protected DataDictionaryHeader LastMeasurementResultFromSheet(ExcelWorksheet headerSheet, ExcelWorksheet objectSheet,
                                                                   object o, out object result)
            {
                // No object sheet is read: the passed structure is returned as it is, and only its
                // header is rebuilt.
                result = o;              
                return ReadDataDictionaryHeader(headerSheet, o);
            }
        #endregion

        #region SimpleStruct - To
            protected void SimpleStructToSheet(ExcelWorksheet headerSheet, DataDictionaryHeader header, ExcelWorksheet objectSheet, object o)
            {
                headerSheet.Cells[1, 1].Value = header.Validity;

                var row = 1;

                // Sorting by MetadataToken matters because GetFields does not promise an order;
                // the sort keeps rows in the order the fields are defined. Properties and
                // non-public fields are not written.
                foreach (var fieldInfo in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)
                         .OrderBy(f => f.MetadataToken))
                {
                    objectSheet.Cells[row, 1].Value = fieldInfo.Name;
                    if (fieldInfo.FieldType.IsArray)
                    {
                        // A null array field makes the foreach below throw NullReferenceException.
                        var arr = (Array)fieldInfo.GetValue(o);

                        var column = 2;
                        foreach (var val in arr)
                        {
                            // Array items run right from column 2, so a byte[3] field fills
                            // columns B, C and D of its row.
                            objectSheet.Cells[row, column].Value = val;
                            column ++;
                        }
                    }
                    else
                    {
                        objectSheet.Cells[row, 2].Value = fieldInfo.GetValue(o);
                    }
                    row++;
                }
            }
            #endregion

        #region ComplicatedStruct - To
            protected virtual void SampleVectorManagementsToSheet(ExcelWorksheet headerSheet,
                                                              DataDictionaryHeader header, ExcelWorksheet objectSheet, object o)
            {
                var d = (DataDictionaryElementBundle<DataDictionaryHeader, MEDLIB_CBP_SampleVectorManagementType>[]) o;
                ComplicatedStructToSheet(headerSheet, header, objectSheet, d);
            }

            /// <summary>
            /// Row 1 of the object sheet holds column names taken from the first element, and
            /// zero-based element k's values go to row k+2. The header sheet gets element k's
            /// validity at row k+1, column 1. An empty array writes nothing.
            /// </summary>
            protected void ComplicatedStructToSheet<T>(ExcelWorksheet headerSheet,
                                                              DataDictionaryHeader header, ExcelWorksheet objectSheet,
                                                              DataDictionaryElementBundle<DataDictionaryHeader, T>[] o) where T : struct
            {
                var startRow = 1;
                foreach (var bundle in o)
                {
                    headerSheet.Cells[ startRow, 1].Value = bundle.Header.Validity;

                    var str = bundle.DataDictionaryStructure;
                    // Despite its name, this counter tracks columns: it restarts at 1 for every
                    // bundle and advances once per scalar field or array item.
                    var row = 1;
                    foreach (var fieldInfo in typeof (T).GetFields(BindingFlags.Instance | BindingFlags.Public)
                         .OrderBy(f => f.MetadataToken))
                        if (fieldInfo.FieldType.IsArray)
                        {
                            var arr = (Array) fieldInfo.GetValue(str);

                            var index = 0;
                            foreach (var val in arr)
                            {
                                // Names are written only while the first bundle is processed;
                                // array items get the field name plus a zero-based index, such as
                                // Values0 and Values1.
                                if(startRow == 1)objectSheet.Cells[startRow, row].Value = string.Format("{0}{1}", fieldInfo.Name, index);
                                objectSheet.Cells[ startRow + 1, row].Value = val;
                                row++;
                                index++;
                            }
                        }
                        else
                        {
                            if(startRow == 1)objectSheet.Cells[startRow, row].Value = fieldInfo.Name;
                            objectSheet.Cells[startRow + 1, row].Value = fieldInfo.GetValue(str);
                            row++;
                        }
                    startRow++;
                }
            }

            protected void SamplesToSheet(ExcelWorksheet headerSheet,
                                                              DataDictionaryHeader header, ExcelWorksheet objectSheet, object o)
            {
                var d = (DataDictionaryElementBundle<DataDictionaryHeader, MEDLIB_CBP_SampleType>[]) o;
                ComplicatedStructToSheet(headerSheet, header, objectSheet, d);
            }

            protected void MeasurementLogsToSheet(ExcelWorksheet headerSheet,
                                                              DataDictionaryHeader header, ExcelWorksheet objectSheet, object o)
            {
                var d = (DataDictionaryElementBundle<DataDictionaryHeader, MEDLIB_CBP_MeasurementLogEntryType>[]) o;
                ComplicatedStructToSheet(headerSheet, header, objectSheet, d);
            }

            protected void LastMeasurementResultToSheet(ExcelWorksheet headerSheet,
                                                              DataDictionaryHeader header, ExcelWorksheet objectSheet, object o)
            {
                // Only the validity is written; the structure's fields never reach the object
                // sheet.
                headerSheet.Cells[1,1].Value = header.Validity;
            }
        #endregion

        #region Utils
            private byte[] StructToByteArray(object o)
            {
                // Marshal.SizeOf and StructureToPtr use the marshalled layout, including
                // StructLayout packing and ByValArray sizes, so these bytes, and any CRC over
                // them, follow that layout rather than the managed one.
                var size = Marshal.SizeOf(o);
                var arr = new byte[size];

                var ptr = Marshal.AllocHGlobal(size);
                Marshal.StructureToPtr(o, ptr, true);
                Marshal.Copy(ptr, arr, 0, size);
                // Frees the unmanaged buffer once its contents have been copied into the managed
                // array.
                Marshal.FreeHGlobal(ptr);
                return arr;
            }
        #endregion
    }
}
