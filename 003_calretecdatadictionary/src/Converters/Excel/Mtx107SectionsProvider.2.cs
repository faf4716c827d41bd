/*
 * Lists, for an MtxDataDictionary, the twelve worksheet pairs an Excel export writes and an import
 * reads, along with the handler that moves each part. Both lists share the same order and sheet
 * names, from MedLibConfiguration through History to LastMeasurementResult, so export and import
 * line up entry for entry. Single structures carry a section Header and use the SimpleStruct
 * handlers; the sample vector management, sample, measurement log and history arrays have no
 * section Header. No entry sets OnlyForCogOperationMode, so every section keeps that flag's
 * default value.
 */
using System;
using System.Collections.Generic;
using calretec.datadictionary.DataDictCommon;
using calretec.datadictionary.MTX._107;
using OfficeOpenXml;

namespace calretec.datadictionary.Converters.Excel
{
    partial class Mtx107SectionsProvider : SectionsProvider
    {
        #region ToExcell
            /// <summary>
            /// Creates the export list anew on each call from the dictionary's current members. The
            /// object parameter lets callers use one ISectionsProvider signature for all dictionary
            /// layouts, and the cast below ties this provider to one of them.
            /// </summary>
            public override List<DataDictionarySectionToExcell> GetToExcellSections(object dataDictionary)
            {
                // Any other runtime type throws InvalidCastException, and a null argument fails
                // with NullReferenceException at the first member read.
                var mtx = (MtxDataDictionary) dataDictionary;
                // Each Handler is a method group that becomes the delegate invoked for its
                // section. SimpleStructToSheet writes the header validity to A1 and then one row
                // per public field, with the name in column 1 and the value, or array items, from
                // column 2. SamplesToSheet and MeasurementLogsToSheet go through
                // ComplicatedStructToSheet, which writes one column per scalar field or array
                // item. It puts the names on object-sheet row 1 and zero-based element k's values
                // on row k+2, and puts element k's validity in header-sheet row k+1.
                var sections = new List<DataDictionarySectionToExcell>()
                               {
                                   new DataDictionarySectionToExcell
                                   {
                                       // MedLibConfiguration opens the list. Keeping the names and
                                       // order identical to GetFromExcellSections is what makes
                                       // each export entry pair with the import entry at the same
                                       // position.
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
                // The last entry uses LastMeasurementResultToSheet, which writes only the header
                // validity into A1 and leaves the object sheet blank. The list returned is new and
                // belongs to the caller.
                return sections;
            }
        #endregion

        #region FromExcell
            /// <summary>
            /// Builds the import list with the same twelve pairs. Each handler receives both
            /// worksheets and the section's current Object, returns a DataDictionaryHeader and
            /// gives back the value it produced through its out parameter.
            /// </summary>
            public override List<DataDictionarySectionFromExcell> GetFromExcellSections(object dataDictionary)
            {
                // Same cast as on export, with the same InvalidCastException for a mismatched
                // dictionary type.
                var mtx = (MtxDataDictionary) dataDictionary;

                // For the sample and measurement-log arrays, the SectionsProvider handlers return
                // a newly constructed DataDictionaryHeader and deliver data only through result.
                // For LastMeasurementResult, LastMeasurementResultFromSheet returns the Object
                // unchanged as result, together with a header built by ReadDataDictionaryHeader.
                var sections = new List<DataDictionarySectionFromExcell>()
                               {
                                   new DataDictionarySectionFromExcell
                                   {
                                       // ReadDataDictionaryHeader takes validity from A1 of the
                                       // LastMeasurementResult header sheet and computes the CRC16
                                       // over the marshalled bytes of the object passed in. The
                                       // resulting CRC therefore reflects that object rather than
                                       // anything on the object sheet.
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
                // Returned as a new list. A1 in the LastMeasurementResult header sheet is
                // converted with Convert.ChangeType, so a numeric cell holding 1 becomes 1, while
                // an empty cell or a value outside 0 to 65535 throws during import.
                return sections;
            }
        #endregion
    }
}
