/*
 * Maps a CogDataDictionary onto worksheet pairs for Excel export and import and names the handler
 * that moves each part. Both lists hold eleven entries in the same order with matching sheet
 * names, ending with History, and every entry on both sides sets OnlyForCogOperationMode to true.
 * Structure-shaped parts carry a section Header and use the SimpleStruct handlers. Sample vector
 * managements, samples, measurement logs and history are arrays and have no section Header. The
 * object passed in is cast to the CogDataDictionary resolved through this file's usings, so it
 * must be that type.
 */
using System;
using System.Collections.Generic;
using calretec.datadictionary.DataDictCommon;
using calretec.datadictionary.COG._106;
using CalreTec.Cryptography.CRC;
using OfficeOpenXml;

namespace calretec.datadictionary.Converters.Excel
{
    partial class Cog106SectionsProvider : SectionsProvider
    {
        #region ToExcell
            /// <summary>
            /// Creates a new export description on each call from the dictionary's current members.
            /// The parameter is typed as object so that one ISectionsProvider signature can serve
            /// every dictionary layout; the cast below commits this provider to one of them.
            /// </summary>
            public override List<DataDictionarySectionToExcell> GetToExcellSections(object dataDictionary)
            {
                // Throws InvalidCastException for any other dictionary type. With null, reading
                // the first member throws NullReferenceException.
                var cog = (CogDataDictionary) dataDictionary;
                // SimpleStructToSheet puts the header validity in A1 of the header sheet and
                // writes one object-sheet row per public field, with the name in column 1 and the
                // value in column 2, or array items running right from column 2. For example, a
                // structure with a scalar field X and a ushort[32] field Y yields row 1 = X with
                // its value in B1, and row 2 = Y with 32 items in B2 through AG2. SamplesToSheet
                // and MeasurementLogsToSheet write one row per array element through
                // ComplicatedStructToSheet.
                var sections = new List<DataDictionarySectionToExcell>()
                               {
                                   new DataDictionarySectionToExcell
                                   {
                                       // OnlyForCogOperationMode is set to true here and on every
                                       // other entry in both lists; this file only stores the
                                       // flag. Header and object sheet names must stay equal to
                                       // the import list's names, so that a workbook written
                                       // through this list is addressed by the same sheet pairs on
                                       // import.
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
                               };
                // Returned as built, as a new list the caller owns; nothing is cached, so a later
                // call reads the dictionary's members again.
                return sections;
            }
        #endregion

        #region FromExcell
            /// <summary>
            /// Builds the import description with the same eleven sheet pairs as export. Each
            /// handler gets both worksheets and the section's current Object. It returns a header
            /// and passes the value it produced back through its out parameter.
            /// </summary>
            public override List<DataDictionarySectionFromExcell> GetFromExcellSections(object dataDictionary)
            {
                // Same cast and same failure modes as on export: a different dictionary type
                // throws InvalidCastException, and null fails at the first member read.
                var cog = (CogDataDictionary) dataDictionary;

                // SamplesFromSheet and MeasurementLogsFromSheet, defined in SectionsProvider, cast
                // Object to a DataDictionaryElementBundle array of their element type and hand it
                // to ComplicatedStructFromSheet. They return a newly constructed
                // DataDictionaryHeader, so for these sections the returned header holds default
                // values and only result carries what was read. If Object is an array of another
                // element type, that cast throws InvalidCastException.
                var sections = new List<DataDictionarySectionFromExcell>()
                               {
                                   new DataDictionarySectionFromExcell
                                   {
                                       // Each import entry mirrors its export twin field for
                                       // field, including OnlyForCogOperationMode = true, so the
                                       // same sections carry the flag in both directions.
                                       HeaderSheetName = "MedLibConfigurationHeader",
                                       ObjectSheetName = "MedLibConfiguration",
                                       Header = cog.MedLibConfigurationHeader,
                                       Object = cog.MedLibConfiguration,
                                       Handler = SimpleStructFromSheet,
                                       OnlyForCogOperationMode = true
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "DeviceCalibrationHeader",
                                       ObjectSheetName = "DeviceCalibration",
                                       Header = cog.DeviceCalibrationHeader,
                                       Object = cog.DeviceCalibration,
                                       Handler = SimpleStructFromSheet,
                                       OnlyForCogOperationMode = true
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "SampleVectorManagementsHeader",
                                       ObjectSheetName = "SampleVectorManagements",
                                       Object = cog.SampleVectorManagements,
                                       Handler = SampleVectorManagementsFromSheet,
                                       OnlyForCogOperationMode = true
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "SamplesHeader",
                                       ObjectSheetName = "Samples",
                                       Object = cog.Samples,
                                       Handler = SamplesFromSheet,
                                       OnlyForCogOperationMode = true
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "MeasurementLogManagementHeader",
                                       ObjectSheetName = "MeasurementLogManagement",
                                       Header = cog.MeasurementLogManagementHeader,
                                       Object = cog.MeasurementLogManagement,
                                       Handler = SimpleStructFromSheet,
                                       OnlyForCogOperationMode = true
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "MeasurementLogsHeader",
                                       ObjectSheetName = "MeasurementLogs",
                                       Object = cog.MeasurementLogs,
                                       Handler = MeasurementLogsFromSheet,
                                       OnlyForCogOperationMode = true
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "DeviceConfigurationHeader",
                                       ObjectSheetName = "DeviceConfiguration",
                                       Header = cog.DeviceConfigurationHeader,
                                       Object = cog.DeviceConfiguration,
                                       Handler = SimpleStructFromSheet,
                                       OnlyForCogOperationMode = true
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "DevicePersonalizationHeader",
                                       ObjectSheetName = "DevicePersonalization",
                                       Header = cog.DevicePersonalizationHeader,
                                       Object = cog.DevicePersonalization,
                                       Handler = SimpleStructFromSheet,
                                       OnlyForCogOperationMode = true
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "PersonalSettingsHeader",
                                       ObjectSheetName = "PersonalSettings",
                                       Header = cog.PersonalSettingsHeader,
                                       Object = cog.PersonalSettings,
                                       Handler = SimpleStructFromSheet,
                                       OnlyForCogOperationMode = true
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "HistoryManagementHeader",
                                       ObjectSheetName = "HistoryManagement",
                                       Header = cog.HistoryManagementHeader,
                                       Object = cog.HistoryManagement,
                                       Handler = SimpleStructFromSheet,
                                       OnlyForCogOperationMode = true
                                   },
                                   new DataDictionarySectionFromExcell
                                   {
                                       HeaderSheetName = "HistoryHeader",
                                       ObjectSheetName = "History",
                                       Object = cog.History,
                                       Handler = HistoryFromSheetForMtx,
                                       OnlyForCogOperationMode = true
                                   },

                               };
                // Returned as a new list; position i here and position i in the export list
                // describe the same sheet pair.
                return sections;
            }
        #endregion
    }
}
