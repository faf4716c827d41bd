/*
 * Describes, for a CogDataDictionary, which pairs of worksheets an Excel export writes and an
 * import reads, and which handler moves each part of the dictionary. GetToExcellSections and
 * GetFromExcellSections each build a new list of twelve section entries, in the same order and
 * with the same sheet names, so a workbook written through the first list lines up with the
 * second. Single-structure parts carry their own Header and use the SimpleStruct handlers. The
 * array parts (sample vector managements, samples, measurement logs, history) carry no section
 * Header. The argument is cast on entry, so the caller must pass the dictionary type this provider
 * expects.
 */
using System;
using System.Collections.Generic;
using calretec.datadictionary.DataDictCommon;
using calretec.datadictionary.COG._105;
using CalreTec.Cryptography.CRC;
using OfficeOpenXml;

namespace calretec.datadictionary.Converters.Excel
{
    partial class Cog105SectionsProvider : SectionsProvider
    {
        #region ToExcell
            /// <summary>
            /// Builds the export description anew on every call, and nothing is cached. The
            /// dictionary arrives as object because the method implements the ISectionsProvider
            /// signature shared by all dictionary layouts; the cast below ties this provider to one
            /// of them.
            /// </summary>
            public override List<DataDictionarySectionToExcell> GetToExcellSections(object dataDictionary)
            {
                // A direct cast: any other dictionary type throws InvalidCastException here. A
                // null argument makes the first member read below throw NullReferenceException.
                var cog = (CogDataDictionary) dataDictionary;
                // Each initializer pairs a header sheet name, an object sheet name, the data and a
                // handler method group that becomes the section's delegate. For entries with a
                // Header, SimpleStructToSheet writes that header's validity to A1 of the header
                // sheet and then one object-sheet row per public field. For entries without a
                // Header, SamplesToSheet and MeasurementLogsToSheet pass the
                // DataDictionaryElementBundle array to ComplicatedStructToSheet. That method takes
                // each element's validity from the element's own Header and gives every element
                // one header-sheet row and one object-sheet row.
                var sections = new List<DataDictionarySectionToExcell>()
                               {
                                   new DataDictionarySectionToExcell
                                   {
                                       // Every export entry sets OnlyForCogOperationMode to true;
                                       // the flag is only stored on the section here. The sheet
                                       // names follow the pattern NameHeader / Name and must stay
                                       // identical to the names in the import list, so that export
                                       // and import address the same sheet pairs.
                                       HeaderSheetName = "MedLibConfigurationHeader",
                                       ObjectSheetName = "MedLibConfiguration",
                                       Header = cog.MedLibConfigurationHeader,
                                       Object = cog.MedLibConfiguration,
                                       Handler = SimpleStructToSheet,
                                       OnlyForCogOperationMode = true
                                   },
                                   new DataDictionarySectionToExcell
                                   {
                                       HeaderSheetName = "DeviceCalibrationHeader",
                                       ObjectSheetName = "DeviceCalibration",
                                       Header = cog.DeviceCalibrationHeader,
                                       Object = cog.DeviceCalibration,
                                       Handler = SimpleStructToSheet,
                                       OnlyForCogOperationMode = true
                                   },
                                   new DataDictionarySectionToExcell
                                   {
                                       HeaderSheetName = "SampleVectorManagementsHeader",
                                       ObjectSheetName = "SampleVectorManagements",
                                       Object = cog.SampleVectorManagements,
                                       Handler = SampleVectorManagementsToSheet,
                                       OnlyForCogOperationMode = true
                                   },
                                   new DataDictionarySectionToExcell
                                   {
                                       HeaderSheetName = "SamplesHeader",
                                       ObjectSheetName = "Samples",
                                       Object = cog.Samples,
                                       Handler = SamplesToSheet,
                                       OnlyForCogOperationMode = true
                                   },
                                   new DataDictionarySectionToExcell
                                   {
                                       HeaderSheetName = "MeasurementLogManagementHeader",
                                       ObjectSheetName = "MeasurementLogManagement",
                                       Header = cog.MeasurementLogManagementHeader,
                                       Object = cog.MeasurementLogManagement,
                                       Handler = SimpleStructToSheet,
                                       OnlyForCogOperationMode = true
                                   },
                                   new DataDictionarySectionToExcell
                                   {
                                       HeaderSheetName = "MeasurementLogsHeader",
                                       ObjectSheetName = "MeasurementLogs",
                                       Object = cog.MeasurementLogs,
                                       Handler = MeasurementLogsToSheet,
                                       OnlyForCogOperationMode = true
                                   },
                                   new DataDictionarySectionToExcell
                                   {
                                       HeaderSheetName = "DeviceConfigurationHeader",
                                       ObjectSheetName = "DeviceConfiguration",
                                       Header = cog.DeviceConfigurationHeader,
                                       Object = cog.DeviceConfiguration,
                                       Handler = SimpleStructToSheet,
                                       OnlyForCogOperationMode = true
                                   },
                                   new DataDictionarySectionToExcell
                                   {
                                       HeaderSheetName = "DevicePersonalizationHeader",
                                       ObjectSheetName = "DevicePersonalization",
                                       Header = cog.DevicePersonalizationHeader,
                                       Object = cog.DevicePersonalization,
                                       Handler = SimpleStructToSheet,
                                       OnlyForCogOperationMode = true
                                   },
                                   new DataDictionarySectionToExcell
                                   {
                                       HeaderSheetName = "PersonalSettingsHeader",
                                       ObjectSheetName = "PersonalSettings",
                                       Header = cog.PersonalSettingsHeader,
                                       Object = cog.PersonalSettings,
                                       Handler = SimpleStructToSheet,
                                       OnlyForCogOperationMode = true
                                   },
                                   new DataDictionarySectionToExcell
                                   {
                                       HeaderSheetName = "HistoryManagementHeader",
                                       ObjectSheetName = "HistoryManagement",
                                       Header = cog.HistoryManagementHeader,
                                       Object = cog.HistoryManagement,
                                       Handler = SimpleStructToSheet,
                                       OnlyForCogOperationMode = true
                                   },
                                   new DataDictionarySectionToExcell
                                   {
                                       HeaderSheetName = "HistoryHeader",
                                       ObjectSheetName = "History",
                                       Object = cog.History,
                                       Handler = HistoryToSheetForMtx,
                                       OnlyForCogOperationMode = true
                                   },
                                   new DataDictionarySectionToExcell
                                   {
                                       HeaderSheetName = "LastMeasurementResultHeader",
                                       ObjectSheetName = "LastMeasurementResult",
                                       Header = cog.LastMeasurementResultHeader,
                                       Object = cog.LastMeasurementResult,
                                       Handler = LastMeasurementResultToSheet,
                                       OnlyForCogOperationMode = true
                                   }
                               };
                // The last entry, LastMeasurementResult, uses LastMeasurementResultToSheet, which
                // writes only the header validity to A1 and leaves the object sheet empty, so the
                // structure's fields are not written. The list is returned in the order shown, as
                // a new instance the caller may change freely.
                return sections;
            }
        #endregion

        #region FromExcell
            /// <summary>
            /// Builds the import description: the same twelve sheet pairs and the same dictionary
            /// members, now bound to FromSheet handlers. Each handler receives the header sheet,
            /// the object sheet and the section's current Object. It returns a DataDictionaryHeader
            /// and hands the value it produced back through its out parameter.
            /// </summary>
            public override List<DataDictionarySectionFromExcell> GetFromExcellSections(object dataDictionary)
            {
                // Same cast as on export; a mismatched dictionary type fails here with
                // InvalidCastException. The members read below become each section's Object, which
                // is the input the FromSheet handlers start from.
                var cog = (CogDataDictionary) dataDictionary;

                // SamplesFromSheet and MeasurementLogsFromSheet, both from SectionsProvider, cast
                // Object to their bundle array, pass it to ComplicatedStructFromSheet and return a
                // newly constructed DataDictionaryHeader. For those sections the returned header
                // therefore holds default values, and whatever was read arrives only through
                // result.
                var sections = new List<DataDictionarySectionFromExcell>()
                               {
                                   new DataDictionarySectionFromExcell
                                   {
                                       // Unlike the export list, none of these entries sets
                                       // OnlyForCogOperationMode, so each keeps the default value
                                       // of DataDictionarySectionFromExcell. The
                                       // LastMeasurementResult entry uses
                                       // LastMeasurementResultFromSheet, which returns the passed
                                       // object unchanged as result. Its header takes validity
                                       // from A1 of the header sheet and a CRC16 recomputed from
                                       // the object's marshalled bytes.
                                       HeaderSheetName = "MedLibConfigurationHeader",
                                       ObjectSheetName = "MedLibConfiguration",
                                       Header = cog.MedLibConfigurationHeader,
                                       Object = cog.MedLibConfiguration,
                                       Handler = SimpleStructFromSheet
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "DeviceCalibrationHeader",
                                       ObjectSheetName = "DeviceCalibration",
                                       Header = cog.DeviceCalibrationHeader,
                                       Object = cog.DeviceCalibration,
                                       Handler = SimpleStructFromSheet
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "SampleVectorManagementsHeader",
                                       ObjectSheetName = "SampleVectorManagements",
                                       Object = cog.SampleVectorManagements,
                                       Handler = SampleVectorManagementsFromSheet
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "SamplesHeader",
                                       ObjectSheetName = "Samples",
                                       Object = cog.Samples,
                                       Handler = SamplesFromSheet
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "MeasurementLogManagementHeader",
                                       ObjectSheetName = "MeasurementLogManagement",
                                       Header = cog.MeasurementLogManagementHeader,
                                       Object = cog.MeasurementLogManagement,
                                       Handler = SimpleStructFromSheet
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "MeasurementLogsHeader",
                                       ObjectSheetName = "MeasurementLogs",
                                       Object = cog.MeasurementLogs,
                                       Handler = MeasurementLogsFromSheet
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "DeviceConfigurationHeader",
                                       ObjectSheetName = "DeviceConfiguration",
                                       Header = cog.DeviceConfigurationHeader,
                                       Object = cog.DeviceConfiguration,
                                       Handler = SimpleStructFromSheet
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "DevicePersonalizationHeader",
                                       ObjectSheetName = "DevicePersonalization",
                                       Header = cog.DevicePersonalizationHeader,
                                       Object = cog.DevicePersonalization,
                                       Handler = SimpleStructFromSheet
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "PersonalSettingsHeader",
                                       ObjectSheetName = "PersonalSettings",
                                       Header = cog.PersonalSettingsHeader,
                                       Object = cog.PersonalSettings,
                                       Handler = SimpleStructFromSheet
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "HistoryManagementHeader",
                                       ObjectSheetName = "HistoryManagement",
                                       Header = cog.HistoryManagementHeader,
                                       Object = cog.HistoryManagement,
                                       Handler = SimpleStructFromSheet
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "HistoryHeader",
                                       ObjectSheetName = "History",
                                       Object = cog.History,
                                       Handler = HistoryFromSheetForMtx
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "LastMeasurementResultHeader",
                                       ObjectSheetName = "LastMeasurementResult",
                                       Header = cog.LastMeasurementResultHeader,
                                       Object = cog.LastMeasurementResult,
                                       Handler = LastMeasurementResultFromSheet
                                   },

                               };
                // Returned as a new list; entry i here and entry i in the export list name the
                // same sheet pair, which keeps the two directions easy to compare and to keep in
                // step.
                return sections;
            }
        #endregion
    }
}
