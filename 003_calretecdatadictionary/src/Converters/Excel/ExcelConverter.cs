/*
 * Converts a data dictionary to and from an Excel workbook using EPPlus. Writing serializes the
 * dictionary to bytes and has the dictionary provider rebuild a typed copy for the given version.
 * It then asks the sections factory for that version's write sections and adds a DataDictInfo
 * sheet holding type and version, followed by a header sheet and an object sheet per section.
 * Reading takes the version from DataDictInfo, gets a blank dictionary and its read sections, and
 * fills the dictionary through reflection, using sheet names as field names. Both directions share
 * GetExcellSections and differ only in the two functions passed to it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using OfficeOpenXml;
using calretec.validation;

namespace calretec.datadictionary.Converters.Excel
{
    internal class ExcelConverter : IExcelConvertable
    {
        /// <summary>
        /// Supplies the typed dictionary, rebuilt from bytes when writing or blank when reading.
        /// </summary>
        private readonly IDataDictionaryProvider _dataDictionaryProvider;
        /// <summary>
        /// Returns the ordered section lists that decide which sheets exist and which handler
        /// writes or reads each one.
        /// </summary>
        private readonly IExcellSectionsFactory _excellSectionsFactory;

        public ExcelConverter(IDataDictionaryProvider dataDictionaryProvider,
            IExcellSectionsFactory excellSectionsFactory)
        {
            _dataDictionaryProvider = dataDictionaryProvider;
            _excellSectionsFactory = excellSectionsFactory;
        }

        /// <summary>
        /// Builds the sections first, so bad input fails before any existing file at filePath is
        /// deleted, and only then writes the workbook.
        /// </summary>
        public void ConvertDataDictionaryToExcel(Object dataDictionary, DataDictionaryVersion dataDictionaryVersion, string filePath)
        {
            List<DataDictionarySectionToExcell> sections;
            try
            {
                // Round-trips the input through StructureToByteArray so the provider can rebuild
                // it as this version's typed dictionary. Any failure here, including an
                // unsupported version or a failed cast in a section provider, surfaces as
                // DataDictionaryBinaryCorruptedException with the cause as the inner exception.
                sections = GetExcellSections(dataDictionaryVersion,
                    GetToExcelSections(),
                    GetDataDictionaryWithData(),
                    DataDictionaryFactory.StructureToByteArray(dataDictionary),
                    out var instance);
            }
            catch (Exception exception)
            {
                throw new DataDictionaryBinaryCorruptedException("Data dictionary file is corrupted, wrong type or wrong version",
                    exception);
            }

            // EPPlus loads an existing file given to ExcelPackage, so deleting it first makes the
            // package start from an empty workbook instead of adding sheets to the old ones.
            if (File.Exists(filePath))
                File.Delete(filePath);
            var excelFile = new FileInfo(filePath);
            using (var excelDataDictionary = new ExcelPackage(excelFile))
            {
                // The reader takes the version from this sheet's A1 and A2 text; for example,
                // Mtx107 is written as MTX in A1 and 1.07 in A2. The sheet name and these two
                // cells must stay as they are for files to read back.
                var excelSheet = excelDataDictionary.Workbook.Worksheets.Add("DataDictInfo");
                excelSheet.Cells[1, 1].Value = GetDataDictionaryType(dataDictionaryVersion);
                excelSheet.Cells[2, 1].Value = GetDataDictionaryVersion(dataDictionaryVersion);
                foreach (var section in sections)
                {
                    // Each section adds its header sheet and then its object sheet, in list order.
                    // The reader looks both up by these names, so names must differ across
                    // sections.
                    excelSheet = excelDataDictionary.Workbook.Worksheets.Add(section.HeaderSheetName);
                    excelSheet.View.ShowGridLines = true;
                    var objSheet = excelDataDictionary.Workbook.Worksheets.Add(section.ObjectSheetName);
                    excelSheet.View.ShowGridLines = true;
                    // Sections that set no Header pass the default header value here.
                    section.Handler(excelSheet, section.Header, objSheet, section.Object);
                }

                // Nothing is written to filePath until Save.
                excelDataDictionary.Save();
            }
        }

        /// <summary>
        /// Reads a workbook written by ConvertDataDictionaryToExcel: the version from the info
        /// sheet, then each section of that version into a blank data dictionary, setting the
        /// dictionary field named like each sheet to what the section's handler returns.
        /// </summary>
        public object ConvertExcelToDataDictionary(string filePath)
        {
            using (var excelDataDictionary = new ExcelPackage(new FileInfo(filePath)))
            {
                var worksheets = excelDataDictionary.Workbook.Worksheets;
                // The version comes from the cells' displayed text as written above, and an
                // unknown pair throws DataDictionaryBadVersionException before any section is
                // read.
                var dataDictionaryVersion = GetDataDictionaryVersion(worksheets["DataDictInfo"].Cells[1, 1].Text,
                    worksheets["DataDictInfo"].Cells[2, 1].Text);
                // No bytes are passed, and GetDataDictionary ignores them anyway and returns a
                // blank dictionary. The sections built from it carry that dictionary's field
                // values as section.Object, and the out variable is the instance the loop fills
                // and returns.
                var sections = GetExcellSections(dataDictionaryVersion, GetFromExcelSections(), GetDataDictionary(), null,
                    out var dataDictionary);
                foreach (var section in sections)
                {
                    var header = section.Handler(worksheets[section.HeaderSheetName], worksheets[section.ObjectSheetName],
                        section.Object, out var result);
                    // GetField(string) finds public fields only, so each ObjectSheetName must name
                    // a public field of the dictionary type. Otherwise GetField gives null and
                    // SetValue throws NullReferenceException.
                    dataDictionary.GetType().GetField(section.ObjectSheetName).SetValue(dataDictionary, result);
                    // Repeated sections keep their headers in their elements and have no header field.
                    dataDictionary.GetType().GetField(section.HeaderSheetName)?.SetValue(dataDictionary, header);
                }

                return dataDictionary;
            }
        }

        /// <summary>
        /// Inverse of the two writers below. The type matches case-insensitively under the current
        /// culture, but the version must match exactly: "mtx" with "1.08" gives Mtx108, while "MTX"
        /// with "1.8" throws.
        /// </summary>
        private DataDictionaryVersion GetDataDictionaryVersion(string datDictType, string dataDictVersion)
        {
            if (datDictType.Equals("COG", StringComparison.CurrentCultureIgnoreCase) &&
                dataDictVersion.Equals("1.05"))
                return DataDictionaryVersion.Cog105;
            if (datDictType.Equals("COG", StringComparison.CurrentCultureIgnoreCase) &&
                dataDictVersion.Equals("1.06"))
                return DataDictionaryVersion.Cog106;
            if (datDictType.Equals("MTX", StringComparison.CurrentCultureIgnoreCase) &&
                dataDictVersion.Equals("1.07"))
                return DataDictionaryVersion.Mtx107;
            if (datDictType.Equals("MTX", StringComparison.CurrentCultureIgnoreCase) &&
                dataDictVersion.Equals("1.08"))
                return DataDictionaryVersion.Mtx108;
            throw new DataDictionaryBadVersionException(
                $"Not Supported data dictionary version: {datDictType} {dataDictVersion}");
        }

        /// <summary>
        /// Writes the A2 text, and each value must be one the parser above accepts for its type, or
        /// a written file will not read back.
        /// </summary>
        private string GetDataDictionaryVersion(DataDictionaryVersion dataDictionaryVersion)
        {
            if (dataDictionaryVersion == DataDictionaryVersion.Cog105)
                return "1.05";
            if (dataDictionaryVersion == DataDictionaryVersion.Cog106)
                return "1.06";
            if (dataDictionaryVersion == DataDictionaryVersion.Mtx107)
                return "1.07";
            if (dataDictionaryVersion == DataDictionaryVersion.Mtx108)
                return "1.08";
            throw new DataDictionaryBadVersionException($"Not Supported data dictionary version: {dataDictionaryVersion}");
        }

        /// <summary>
        /// Writes the A1 text, grouping both COG versions and both MTX versions.
        /// </summary>
        private string GetDataDictionaryType(DataDictionaryVersion dataDictionaryVersion)
        {
            if (dataDictionaryVersion == DataDictionaryVersion.Cog105)
                return "COG";
            if (dataDictionaryVersion == DataDictionaryVersion.Cog106)
                return "COG";
            if (dataDictionaryVersion == DataDictionaryVersion.Mtx107)
                return "MTX";
            if (dataDictionaryVersion == DataDictionaryVersion.Mtx108)
                return "MTX";
            throw new DataDictionaryBadVersionException($"Not Supported data dictionary version: {dataDictionaryVersion}");
        }

        /// <summary>
        /// Read path: the byte argument is ignored and the provider returns a dictionary for the
        /// version alone.
        /// </summary>
        private Func<DataDictionaryVersion, byte[], object> GetDataDictionary()
        {
            return (version, bytes) => _dataDictionaryProvider.GetDataDictionary(version);
        }

        private Func<object, DataDictionaryVersion, List<DataDictionarySectionFromExcell>> GetFromExcelSections()
        {
            return (dd, version) => _excellSectionsFactory.GetFromExcellSections(dd, version);
        }

        /// <summary>
        /// Gets the dictionary before the sections because the sections are built from its fields.
        /// Each supported version makes the same two calls with its own constant. Any other version
        /// throws NotSupportedException, which the write path rewraps and the read path never
        /// reaches, since its version always comes from the parser above.
        /// </summary>
        private List<T> GetExcellSections<T>(DataDictionaryVersion dataDictionaryVersion,
            Func<object, DataDictionaryVersion, List<T>> getSections,
            Func<DataDictionaryVersion, byte[], object> getDataDictionary,
            byte[] data,
            out object dataDictionary) where T : DataDictionarySectionBase
        {
            List<T> sections;
            if (DataDictionaryVersion.Cog105 == dataDictionaryVersion)
            {
                dataDictionary = getDataDictionary(DataDictionaryVersion.Cog105, data);
                sections = getSections(dataDictionary, DataDictionaryVersion.Cog105);
                return sections;
            }
            if (DataDictionaryVersion.Cog106 == dataDictionaryVersion)
            {
                dataDictionary = getDataDictionary(DataDictionaryVersion.Cog106, data);
                sections = getSections(dataDictionary, DataDictionaryVersion.Cog106);
                return sections;
            }
            if (DataDictionaryVersion.Mtx107 == dataDictionaryVersion)
            {
                dataDictionary = getDataDictionary(DataDictionaryVersion.Mtx107, data);
                sections = getSections(dataDictionary, DataDictionaryVersion.Mtx107);
                return sections;
            }
            if (DataDictionaryVersion.Mtx108 == dataDictionaryVersion)
            {
                dataDictionary = getDataDictionary(DataDictionaryVersion.Mtx108, data);
                sections = getSections(dataDictionary, DataDictionaryVersion.Mtx108);
                return sections;
            }
            throw new NotSupportedException("Not supported data dictionary type: " + dataDictionaryVersion);
        }

        /// <summary>
        /// Write path: the provider rebuilds the typed dictionary for the version from the
        /// serialized bytes.
        /// </summary>
        private Func<DataDictionaryVersion, byte[], object> GetDataDictionaryWithData()
        {
            return (version, bytes) => _dataDictionaryProvider.GetDataDictionary(bytes, version);
        }

        private Func<object, DataDictionaryVersion, List<DataDictionarySectionToExcell>> GetToExcelSections()
        {
            return (dd, version) => _excellSectionsFactory.GetToExcellSections(dd, version);
        }
    }
}
