/*
 * Describes how an MtxDataDictionary is split across twelve Excel worksheet pairs for export and
 * import, and supplies the import handler for sample vector managements plus both history
 * handlers. The two section lists keep the same order and sheet names, so export and import line
 * up entry for entry, and no entry sets OnlyForCogOperationMode. Array-shaped parts go through the
 * generic ComplicatedStruct helpers in SectionsProvider. Each handler first casts the section's
 * Object to a DataDictionaryElementBundle array of the element type this provider works with.
 */
using System;
using System.Collections.Generic;
using calretec.datadictionary.DataDictCommon;
using calretec.datadictionary.MTX._108;
using OfficeOpenXml;

namespace calretec.datadictionary.Converters.Excel
{
    /// <summary>
    /// Declared without partial, so every member this provider adds is in this class body and
    /// everything else is inherited from SectionsProvider. SectionsProviderFactory creates an
    /// instance for DataDictionaryVersion.Mtx108.
    /// </summary>
    class Mtx108SectionsProvider : SectionsProvider
    {
        #region ToExcell
        /// <summary>
        /// Builds a new export list per call, with nothing cached between calls.
        /// HistoryToSheetForMtx, named below, is this class's private method, and binding it as a
        /// delegate here is allowed because the binding happens inside the class.
        /// </summary>
        public override List<DataDictionarySectionToExcell> GetToExcellSections(object dataDictionary)
        {
            // Any other dictionary type throws InvalidCastException; null fails with
            // NullReferenceException at the first member read.
            var mtx = (MtxDataDictionary)dataDictionary;
            // Entries with a Header are single structures written by SimpleStructToSheet: the
            // validity goes to A1 of the header sheet, then one object-sheet row per public field.
            // Entries without one hold DataDictionaryElementBundle arrays.
            // SampleVectorManagementsToSheet, which is inherited unchanged, SamplesToSheet,
            // MeasurementLogsToSheet and HistoryToSheetForMtx all end in ComplicatedStructToSheet,
            // which gives each array element its own header-sheet row and object-sheet row.
            var sections = new List<DataDictionarySectionToExcell>()
                               {
                                   new DataDictionarySectionToExcell
                                   {
                                       // Header and object sheet names must stay equal to those in
                                       // GetFromExcellSections, so that export and import address
                                       // the same sheet pairs.
                                       HeaderSheetName = "MedLibConfigurationHeader",
                                       ObjectSheetName = "MedLibConfiguration",
                                       Header = mtx.MedLibConfigurationHeader,
                                       Object = mtx.MedLibConfiguration,
                                       Handler = SimpleStructToSheet
                                   },
                                   new DataDictionarySectionToExcell
                                   {
                                       HeaderSheetName = "DeviceCalibrationHeader",
                                       ObjectSheetName = "DeviceCalibration",
                                       Header = mtx.DeviceCalibrationHeader,
                                       Object = mtx.DeviceCalibration,
                                       Handler = SimpleStructToSheet
                                   },
                                   new DataDictionarySectionToExcell
                                   {
                                       HeaderSheetName = "SampleVectorManagementsHeader",
                                       ObjectSheetName = "SampleVectorManagements",
                                       Object = mtx.SampleVectorManagements,
                                       Handler = SampleVectorManagementsToSheet
                                   },
                                   new DataDictionarySectionToExcell
                                   {
                                       HeaderSheetName = "SamplesHeader",
                                       ObjectSheetName = "Samples",
                                       Object = mtx.Samples,
                                       Handler = SamplesToSheet
                                   },
                                   new DataDictionarySectionToExcell
                                   {
                                       HeaderSheetName = "MeasurementLogManagementHeader",
                                       ObjectSheetName = "MeasurementLogManagement",
                                       Header = mtx.MeasurementLogManagementHeader,
                                       Object = mtx.MeasurementLogManagement,
                                       Handler = SimpleStructToSheet
                                   },
                                   new DataDictionarySectionToExcell
                                   {
                                       HeaderSheetName = "MeasurementLogsHeader",
                                       ObjectSheetName = "MeasurementLogs",
                                       Object = mtx.MeasurementLogs,
                                       Handler = MeasurementLogsToSheet
                                   },
                                   new DataDictionarySectionToExcell
                                   {
                                       HeaderSheetName = "DeviceConfigurationHeader",
                                       ObjectSheetName = "DeviceConfiguration",
                                       Header = mtx.DeviceConfigurationHeader,
                                       Object = mtx.DeviceConfiguration,
                                       Handler = SimpleStructToSheet
                                   },
                                   new DataDictionarySectionToExcell
                                   {
                                       HeaderSheetName = "DevicePersonalizationHeader",
                                       ObjectSheetName = "DevicePersonalization",
                                       Header = mtx.DevicePersonalizationHeader,
                                       Object = mtx.DevicePersonalization,
                                       Handler = SimpleStructToSheet
                                   },
                                   new DataDictionarySectionToExcell
                                   {
                                       HeaderSheetName = "PersonalSettingsHeader",
                                       ObjectSheetName = "PersonalSettings",
                                       Header = mtx.PersonalSettingsHeader,
                                       Object = mtx.PersonalSettings,
                                       Handler = SimpleStructToSheet
                                   },
                                   new DataDictionarySectionToExcell
                                   {
                                       HeaderSheetName = "HistoryManagementHeader",
                                       ObjectSheetName = "HistoryManagement",
                                       Header = mtx.HistoryManagementHeader,
                                       Object = mtx.HistoryManagement,
                                       Handler = SimpleStructToSheet
                                   },
                                   new DataDictionarySectionToExcell
                                   {
                                       HeaderSheetName = "HistoryHeader",
                                       ObjectSheetName = "History",
                                       Object = mtx.History,
                                       Handler = HistoryToSheetForMtx
                                   },
                                   new DataDictionarySectionToExcell
                                   {
                                       HeaderSheetName = "LastMeasurementResultHeader",
                                       ObjectSheetName = "LastMeasurementResult",
                                       Header = mtx.LastMeasurementResultHeader,
                                       Object = mtx.LastMeasurementResult,
                                       Handler = LastMeasurementResultToSheet
                                   }
                               };
            // The final entry's handler, LastMeasurementResultToSheet, writes only the header
            // validity to A1 and nothing to the object sheet. The returned list is new and owned
            // by the caller.
            return sections;
        }
        #endregion

        #region FromExcell
        /// <summary>
        /// Builds the import list with the same twelve pairs. Each handler receives both worksheets
        /// and the section's current Object, returns a DataDictionaryHeader and passes the value it
        /// produced out through result.
        /// </summary>
        public override List<DataDictionarySectionFromExcell> GetFromExcellSections(object dataDictionary)
        {
            // Same cast as on export; a mismatched dictionary type throws InvalidCastException.
            var mtx = (MtxDataDictionary)dataDictionary;

            // SampleVectorManagements and History resolve to this class's own methods below,
            // Samples and MeasurementLogs use the SectionsProvider handlers, and single structures
            // use SimpleStructFromSheet. Because SampleVectorManagementsFromSheet is an override,
            // the delegate created from it here dispatches to the version in this class rather
            // than the base one.
            var sections = new List<DataDictionarySectionFromExcell>()
                               {
                                   new DataDictionarySectionFromExcell
                                   {
                                       // Sheet names must match the export list exactly. For
                                       // LastMeasurementResult, the import keeps the object as
                                       // passed and rebuilds only its header, with validity from
                                       // A1 and a CRC16 over its marshalled bytes.
                                       HeaderSheetName = "MedLibConfigurationHeader",
                                       ObjectSheetName = "MedLibConfiguration",
                                       Header = mtx.MedLibConfigurationHeader,
                                       Object = mtx.MedLibConfiguration,
                                       Handler = SimpleStructFromSheet
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "DeviceCalibrationHeader",
                                       ObjectSheetName = "DeviceCalibration",
                                       Header = mtx.DeviceCalibrationHeader,
                                       Object = mtx.DeviceCalibration,
                                       Handler = SimpleStructFromSheet
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "SampleVectorManagementsHeader",
                                       ObjectSheetName = "SampleVectorManagements",
                                       Object = mtx.SampleVectorManagements,
                                       Handler = SampleVectorManagementsFromSheet
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "SamplesHeader",
                                       ObjectSheetName = "Samples",
                                       Object = mtx.Samples,
                                       Handler = SamplesFromSheet
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "MeasurementLogManagementHeader",
                                       ObjectSheetName = "MeasurementLogManagement",
                                       Header = mtx.MeasurementLogManagementHeader,
                                       Object = mtx.MeasurementLogManagement,
                                       Handler = SimpleStructFromSheet
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "MeasurementLogsHeader",
                                       ObjectSheetName = "MeasurementLogs",
                                       Object = mtx.MeasurementLogs,
                                       Handler = MeasurementLogsFromSheet
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "DeviceConfigurationHeader",
                                       ObjectSheetName = "DeviceConfiguration",
                                       Header = mtx.DeviceConfigurationHeader,
                                       Object = mtx.DeviceConfiguration,
                                       Handler = SimpleStructFromSheet
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "DevicePersonalizationHeader",
                                       ObjectSheetName = "DevicePersonalization",
                                       Header = mtx.DevicePersonalizationHeader,
                                       Object = mtx.DevicePersonalization,
                                       Handler = SimpleStructFromSheet
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "PersonalSettingsHeader",
                                       ObjectSheetName = "PersonalSettings",
                                       Header = mtx.PersonalSettingsHeader,
                                       Object = mtx.PersonalSettings,
                                       Handler = SimpleStructFromSheet
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "HistoryManagementHeader",
                                       ObjectSheetName = "HistoryManagement",
                                       Header = mtx.HistoryManagementHeader,
                                       Object = mtx.HistoryManagement,
                                       Handler = SimpleStructFromSheet
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "HistoryHeader",
                                       ObjectSheetName = "History",
                                       Object = mtx.History,
                                       Handler = HistoryFromSheetForMtx
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "LastMeasurementResultHeader",
                                       ObjectSheetName = "LastMeasurementResult",
                                       Header = mtx.LastMeasurementResultHeader,
                                       Object = mtx.LastMeasurementResult,
                                       Handler = LastMeasurementResultFromSheet
                                   }

                               };
            // Returned as a new list whose positions correspond one to one with the export list.
            return sections;
        }
        #endregion

        #region SampleVectorManagements
            /// <summary>
            /// Overrides the base import handler so that Object is treated as an array of bundles
            /// of the MEDLIB_CBP_SampleVectorManagementType resolved through this file's usings,
            /// instead of the Legacy type the base handler casts to. An Object of any other array
            /// type throws InvalidCastException at the cast.
            /// </summary>
            protected override DataDictionaryHeader SampleVectorManagementsFromSheet(ExcelWorksheet headerSheet,
                                                                             ExcelWorksheet objectSheet,
                                                                             object o, out object result)
            {
                var obj = (DataDictionaryElementBundle<DataDictionaryHeader,
                    MEDLIB_CBP_SampleVectorManagementType>[]) o;

                // The generic type argument of ComplicatedStructFromSheet is inferred from obj's
                // static type, so the cast above decides which element type the helper works with;
                // the helper sets result.
                ComplicatedStructFromSheet(headerSheet, objectSheet, obj, out result);
                // The section-level header returned is default-constructed; whatever was read
                // comes back only through result.
                return new DataDictionaryHeader();
            }
        #endregion

        #region History

        /// <summary>
        /// Import handler for the History section, following the same pattern as the sample vector
        /// handler but with AIO_DEF_ResultHistoryType as the element type. It is private, so only
        /// this class's own section lists can bind it.
        /// </summary>
        private DataDictionaryHeader HistoryFromSheetForMtx(ExcelWorksheet headerSheet, ExcelWorksheet objectSheet,
                                                    object o, out object result)
        {
            // Throws InvalidCastException if mtx.History is not an array of bundles of
            // AIO_DEF_ResultHistoryType.
            var obj = (DataDictionaryElementBundle<DataDictionaryHeader,
                AIO_DEF_ResultHistoryType>[]) o;

            // The element type for the generic helper is inferred as AIO_DEF_ResultHistoryType
            // from obj.
            ComplicatedStructFromSheet(headerSheet, objectSheet, obj, out result);
            // Returns a default header; the history data travels through result.
            return new DataDictionaryHeader();
        }

        /// <summary>
        /// Export handler for History. The validity values written come from each bundle's own
        /// Header, not from the header argument: ComplicatedStructToSheet puts element k's validity
        /// in header-sheet row k+1, field names in object-sheet row 1 and element k's values in row
        /// k+2.
        /// </summary>
        private void HistoryToSheetForMtx(ExcelWorksheet headerSheet, DataDictionaryHeader header, ExcelWorksheet objectSheet, object o)
        {
            // The same cast as on import; an empty History array passes through and writes nothing
            // to either sheet.
            var obj = (DataDictionaryElementBundle<DataDictionaryHeader, AIO_DEF_ResultHistoryType>[]) o;
            // For example, with two history entries, header-sheet cells A1 and A2 get their
            // validities, object-sheet row 1 holds the column names, and rows 2 and 3 hold each
            // entry's values.
            ComplicatedStructToSheet(headerSheet, header, objectSheet, obj);
        }
        #endregion
    }
}
