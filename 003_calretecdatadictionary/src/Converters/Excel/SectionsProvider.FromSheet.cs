using System;
using System.Linq;
using System.Reflection;
using calretec.datadictionary.DataDictCommon;
using OfficeOpenXml;

namespace calretec.datadictionary.Converters.Excel
{
    abstract partial class SectionsProvider
    {
        #region SimpleStruct - From
            /// <summary>
            /// Reads back what SimpleStructToSheet writes: one row per public instance field in
            /// declaration order, the value in column 2 or an array across columns 2, 3 and so on.
            /// The header takes the validity from the header sheet and the CRC of the read values.
            /// </summary>
            protected DataDictionaryHeader SimpleStructFromSheet(ExcelWorksheet headerSheet, ExcelWorksheet objectSheet,
                                                                 object o, out object result)
            {
                var row = 1;
                foreach (var fieldInfo in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)
                         .OrderBy(f => f.MetadataToken))
                {
                    if (fieldInfo.FieldType.IsArray)
                    {
                        var arr = (Array)fieldInfo.GetValue(o);
                        for (var i = 0; i < arr.Length; i++)
                            arr.SetValue(CellValue(objectSheet.Cells[row, i + 2].Value, fieldInfo.FieldType.GetElementType()), i);
                    }
                    else
                    {
                        fieldInfo.SetValue(o, CellValue(objectSheet.Cells[row, 2].Value, fieldInfo.FieldType));
                    }
                    row++;
                }

                result = o;
                return ReadDataDictionaryHeader(headerSheet, o);
            }
        #endregion

        #region ComplicatedStruct - From
            /// <summary>
            /// Reads back what ComplicatedStructToSheet writes for elements without array fields:
            /// element n (from 0) from row n + 2 of the object sheet, its validity from row n + 1 of
            /// the header sheet. The new array, with the CRC of each element in its header, is
            /// returned through result.
            /// </summary>
            protected void ComplicatedStructFromSheet<T>(ExcelWorksheet headerSheet, ExcelWorksheet objectSheet,
                                                         DataDictionaryElementBundle<DataDictionaryHeader, T>[] o,
                                                         out object result) where T : struct
            {
                var bundles = new DataDictionaryElementBundle<DataDictionaryHeader, T>[o.Length];
                for (var element = 0; element < o.Length; element++)
                {
                    object str = o[element].DataDictionaryStructure;
                    var column = 1;
                    foreach (var fieldInfo in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public)
                             .OrderBy(f => f.MetadataToken))
                        fieldInfo.SetValue(str, CellValue(objectSheet.Cells[element + 2, column++].Value, fieldInfo.FieldType));

                    bundles[element].Header = ReadDataDictionaryHeader(headerSheet, str, element + 1);
                    bundles[element].DataDictionaryStructure = (T)str;
                }

                result = bundles;
            }
        #endregion

        #region Utils
            /// <summary>
            /// Cells hold numbers as double and enumerations as their names.
            /// </summary>
            private static object CellValue(object value, Type type)
            {
                if (type.IsEnum)
                    return value is string name
                        ? Enum.Parse(type, name)
                        : Enum.ToObject(type, Convert.ChangeType(value, Enum.GetUnderlyingType(type)));

                return Convert.ChangeType(value, type);
            }
        #endregion
    }
}
