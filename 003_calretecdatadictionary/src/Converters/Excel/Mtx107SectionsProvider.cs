/*
 * Lists an MtxDataDictionary's sections for Excel conversion: one ordered list for writing and a
 * matching one for reading. Each entry names a header sheet and an object sheet, and gives the
 * dictionary values and the handler for that section. Both lists hold the same twelve sections
 * with the same names in the same order, which the converter needs because names written as sheets
 * are later looked up as sheets and as dictionary fields. Sections backed by arrays of element
 * bundles leave Header unset and use array handlers, including the history pair defined here.
 */
using System.Collections.Generic;
using calretec.datadictionary.DataDictCommon;
using calretec.datadictionary.DataDictCommon.Legacy;
using calretec.datadictionary.MTX._107;
using OfficeOpenXml;

namespace calretec.datadictionary.Converters.Excel
{
    /// <summary>
    /// Overrides the base provider's two list builders and the sample vector managements writer,
    /// and adds the history handlers.
    /// </summary>
    internal class Mtx107SectionsProvider : SectionsProvider
    {
        /// <summary>
        /// Called through ExcellSectionsFactory on the write path with a dictionary rebuilt from
        /// bytes, so each Header and Object holds that dictionary's data at the moment the list is
        /// built.
        /// </summary>
        public override List<DataDictionarySectionToExcell> GetToExcellSections(object dataDictionary)
        {
            // A dictionary of another type throws InvalidCastException here, which
            // ConvertDataDictionaryToExcel reports as DataDictionaryBinaryCorruptedException.
            var dd = (MtxDataDictionary)dataDictionary;
            // List order is workbook order: after DataDictInfo, the converter adds each section's
            // header sheet and then its object sheet in this sequence. The first pair is therefore
            // MedLibConfigurationHeader and MedLibConfiguration.
            var sections = new List<DataDictionarySectionToExcell>
            {
                new DataDictionarySectionToExcell
                {
                    // Sheet names double as field names on read. Any change here needs the same
                    // change in the read list, and the read list's names must stay equal to the
                    // dictionary's public field names.
                    HeaderSheetName = "MedLibConfigurationHeader",
                    ObjectSheetName = "MedLibConfiguration",
                    Header = dd.MedLibConfigurationHeader,
                    Object = dd.MedLibConfiguration,
                    Handler = SimpleStructToSheet
                },
                new DataDictionarySectionToExcell
                {
                    HeaderSheetName = "DeviceCalibrationHeader",
                    ObjectSheetName = "DeviceCalibration",
                    Header = dd.DeviceCalibrationHeader,
                    Object = dd.DeviceCalibration,
                    Handler = SimpleStructToSheet
                },
                new DataDictionarySectionToExcell
                {
                    HeaderSheetName = "SampleVectorManagementsHeader",
                    ObjectSheetName = "SampleVectorManagements",
                    Object = dd.SampleVectorManagements,
                    Handler = SampleVectorManagementsToSheet
                },
                new DataDictionarySectionToExcell
                {
                    HeaderSheetName = "SamplesHeader",
                    ObjectSheetName = "Samples",
                    Object = dd.Samples,
                    Handler = SamplesToSheet
                },
                new DataDictionarySectionToExcell
                {
                    HeaderSheetName = "MeasurementLogManagementHeader",
                    ObjectSheetName = "MeasurementLogManagement",
                    Header = dd.MeasurementLogManagementHeader,
                    Object = dd.MeasurementLogManagement,
                    Handler = SimpleStructToSheet
                },
                new DataDictionarySectionToExcell
                {
                    HeaderSheetName = "MeasurementLogsHeader",
                    ObjectSheetName = "MeasurementLogs",
                    Object = dd.MeasurementLogs,
                    Handler = MeasurementLogsToSheet
                },
                new DataDictionarySectionToExcell
                {
                    HeaderSheetName = "DeviceConfigurationHeader",
                    ObjectSheetName = "DeviceConfiguration",
                    Header = dd.DeviceConfigurationHeader,
                    Object = dd.DeviceConfiguration,
                    Handler = SimpleStructToSheet
                },
                new DataDictionarySectionToExcell
                {
                    HeaderSheetName = "DevicePersonalizationHeader",
                    ObjectSheetName = "DevicePersonalization",
                    Header = dd.DevicePersonalizationHeader,
                    Object = dd.DevicePersonalization,
                    Handler = SimpleStructToSheet
                },
                new DataDictionarySectionToExcell
                {
                    HeaderSheetName = "PersonalSettingsHeader",
                    ObjectSheetName = "PersonalSettings",
                    Header = dd.PersonalSettingsHeader,
                    Object = dd.PersonalSettings,
                    Handler = SimpleStructToSheet
                },
                new DataDictionarySectionToExcell
                {
                    HeaderSheetName = "HistoryManagementHeader",
                    ObjectSheetName = "HistoryManagement",
                    Header = dd.HistoryManagementHeader,
                    Object = dd.HistoryManagement,
                    Handler = SimpleStructToSheet
                },
                new DataDictionarySectionToExcell
                {
                    HeaderSheetName = "HistoryHeader",
                    ObjectSheetName = "History",
                    Object = dd.History,
                    Handler = HistoryToSheetForMtx
                },
                new DataDictionarySectionToExcell
                {
                    HeaderSheetName = "LastMeasurementResultHeader",
                    ObjectSheetName = "LastMeasurementResult",
                    Header = dd.LastMeasurementResultHeader,
                    Object = dd.LastMeasurementResult,
                    Handler = LastMeasurementResultToSheet
                }
            };
            // Twelve sections; only the SampleVectorManagements, Samples, MeasurementLogs and
            // History entries leave Header unset.
            return sections;
        }

        /// <summary>
        /// Called on the read path with a blank dictionary, so each Object is that dictionary's
        /// field value before reading. The array handlers cast it to fix the element type. The
        /// converter then stores each handler's output and header in the fields these names point
        /// at.
        /// </summary>
        public override List<DataDictionarySectionFromExcell> GetFromExcellSections(object dataDictionary)
        {
            var dd = (MtxDataDictionary)dataDictionary;
            // Must mirror the write list entry for entry, because the converter reads sheets by
            // the names given here.
            var sections = new List<DataDictionarySectionFromExcell>
            {
                new DataDictionarySectionFromExcell
                {
                    // The converter never passes Header to a read handler, because the read
                    // delegate has no header parameter. The stored header comes from the handler's
                    // return value.
                    HeaderSheetName = "MedLibConfigurationHeader",
                    ObjectSheetName = "MedLibConfiguration",
                    Header = dd.MedLibConfigurationHeader,
                    Object = dd.MedLibConfiguration,
                    Handler = SimpleStructFromSheet
                },
                new DataDictionarySectionFromExcell
                {
                    HeaderSheetName = "DeviceCalibrationHeader",
                    ObjectSheetName = "DeviceCalibration",
                    Header = dd.DeviceCalibrationHeader,
                    Object = dd.DeviceCalibration,
                    Handler = SimpleStructFromSheet
                },
                new DataDictionarySectionFromExcell
                {
                    HeaderSheetName = "SampleVectorManagementsHeader",
                    ObjectSheetName = "SampleVectorManagements",
                    Object = dd.SampleVectorManagements,
                    Handler = SampleVectorManagementsFromSheet
                },
                new DataDictionarySectionFromExcell
                {
                    HeaderSheetName = "SamplesHeader",
                    ObjectSheetName = "Samples",
                    Object = dd.Samples,
                    Handler = SamplesFromSheet
                },
                new DataDictionarySectionFromExcell
                {
                    HeaderSheetName = "MeasurementLogManagementHeader",
                    ObjectSheetName = "MeasurementLogManagement",
                    Header = dd.MeasurementLogManagementHeader,
                    Object = dd.MeasurementLogManagement,
                    Handler = SimpleStructFromSheet
                },
                new DataDictionarySectionFromExcell
                {
                    HeaderSheetName = "MeasurementLogsHeader",
                    ObjectSheetName = "MeasurementLogs",
                    Object = dd.MeasurementLogs,
                    Handler = MeasurementLogsFromSheet
                },
                new DataDictionarySectionFromExcell
                {
                    HeaderSheetName = "DeviceConfigurationHeader",
                    ObjectSheetName = "DeviceConfiguration",
                    Header = dd.DeviceConfigurationHeader,
                    Object = dd.DeviceConfiguration,
                    Handler = SimpleStructFromSheet
                },
                new DataDictionarySectionFromExcell
                {
                    HeaderSheetName = "DevicePersonalizationHeader",
                    ObjectSheetName = "DevicePersonalization",
                    Header = dd.DevicePersonalizationHeader,
                    Object = dd.DevicePersonalization,
                    Handler = SimpleStructFromSheet
                },
                new DataDictionarySectionFromExcell
                {
                    HeaderSheetName = "PersonalSettingsHeader",
                    ObjectSheetName = "PersonalSettings",
                    Header = dd.PersonalSettingsHeader,
                    Object = dd.PersonalSettings,
                    Handler = SimpleStructFromSheet
                },
                new DataDictionarySectionFromExcell
                {
                    HeaderSheetName = "HistoryManagementHeader",
                    ObjectSheetName = "HistoryManagement",
                    Header = dd.HistoryManagementHeader,
                    Object = dd.HistoryManagement,
                    Handler = SimpleStructFromSheet
                },
                new DataDictionarySectionFromExcell
                {
                    HeaderSheetName = "HistoryHeader",
                    ObjectSheetName = "History",
                    Object = dd.History,
                    Handler = HistoryFromSheetForMtx
                },
                new DataDictionarySectionFromExcell
                {
                    HeaderSheetName = "LastMeasurementResultHeader",
                    ObjectSheetName = "LastMeasurementResult",
                    Header = dd.LastMeasurementResultHeader,
                    Object = dd.LastMeasurementResult,
                    Handler = LastMeasurementResultFromSheet
                }
            };
            return sections;
        }

        /// <summary>
        /// Casts the section value to bundles of
        /// DataDictCommon.Legacy.MEDLIB_CBP_SampleVectorManagementType before the shared array
        /// writer runs; an array of another bundle type throws InvalidCastException.
        /// </summary>
        protected override void SampleVectorManagementsToSheet(ExcelWorksheet headerSheet, DataDictionaryHeader header, ExcelWorksheet objectSheet, object o)
        {
            var data = (DataDictionaryElementBundle<DataDictionaryHeader,
                DataDictCommon.Legacy.MEDLIB_CBP_SampleVectorManagementType>[])o;
            // header is the default value here, since this section sets no Header in the write
            // list.
            ComplicatedStructToSheet(headerSheet, header, objectSheet, data);
        }

        /// <summary>
        /// History bundles carry per-element headers, so this returns a default section header and
        /// passes the rebuilt array out through result.
        /// </summary>
        private DataDictionaryHeader HistoryFromSheetForMtx(ExcelWorksheet headerSheet, ExcelWorksheet objectSheet, object o,
            out object result)
        {
            // On read, o is the blank dictionary's History value, and this cast fixes the element
            // type handed to the shared reader.
            var data = (DataDictionaryElementBundle<DataDictionaryHeader,
                AIO_DEF_MTX_ResultHistoryType>[])o;
            // The shared reader fills result from the two sheets, and the converter stores it in
            // the History field.
            ComplicatedStructFromSheet(headerSheet, objectSheet, data, out result);
            // The converter stores this only if the dictionary has a field named HistoryHeader;
            // otherwise the value is dropped.
            return default(DataDictionaryHeader);
        }

        /// <summary>
        /// Write counterpart of the reader above. Each bundle carries its own element header, so
        /// the section header passed in is the default value.
        /// </summary>
        private void HistoryToSheetForMtx(ExcelWorksheet headerSheet, DataDictionaryHeader header, ExcelWorksheet objectSheet, object o)
        {
            var data = (DataDictionaryElementBundle<DataDictionaryHeader,
                AIO_DEF_MTX_ResultHistoryType>[])o;
            // Uses the same shared array writer as the sample vector managements section,
            // differing only in the element type of the cast above.
            ComplicatedStructToSheet(headerSheet, header, objectSheet, data);
        }
    }
}
