/*
 * Exercises the data dictionary factory on four paths: reading a binary image by version string,
 * converting between layouts forward and backward, writing and reading an Excel workbook, and
 * range validation during conversion. Each test builds a dictionary with the bool constructor and
 * sets a few fields to recognisable values. It then pushes the dictionary through one chain of
 * factory calls and checks those fields on the other side. Every test goes through the one shared
 * factory instance.
 */
using System.IO;
using calretec.datadictionary;
using calretec.datadictionary.COG._105;
using calretec.datadictionary.DataDictCommon;
using CalreTec.Cryptography.CRC;
using Xunit;
using Cog106 = calretec.datadictionary.COG._106.CogDataDictionary;
using LegacyResult = calretec.datadictionary.DataDictCommon.Legacy.MedLibResultType;
using Mtx107 = calretec.datadictionary.MTX._107.MtxDataDictionary;
using Mtx108 = calretec.datadictionary.MTX._108.MtxDataDictionary;

namespace CalreTec.Tests
{
    public class DataDictionaryTests
    {
        private static readonly IDataDictionaryFactory Factory = DataDictionaryFactory.Instance;

        [Fact]
        public void Cog105BinaryIsReadAndConvertedToCog106()
        {
            // COG 1.05 layout; each value set below lands in a field whose name or width differs
            // in 1.06, so the asserts catch a wrong mapping.
            var cog = new CogDataDictionary(true);
            cog.PersonalSettings.Volume = 7;
            cog.SampleVectorManagements[1].DataDictionaryStructure.Param4 = 1234567;
            cog.MeasurementLogManagement.Param1 = 60000;
            cog.LastMeasurementResult.Results[0] = new LegacyResult { Parameter = LegacyCOGMedLibParameter.PpAll, Value = 99, Error = MedlibErrorType.MleNone };
            // Results is a bit mask indexed by the legacy parameter enum; after conversion the
            // same two parameters must sit at the bit positions of MedLibParameter, in a 64-bit
            // mask.
            cog.History[2].DataDictionaryStructure.Results = 1 << (int)LegacyCOGMedLibParameter.PpAll | 1 << (int)LegacyCOGMedLibParameter.PpCBG;
            var data = Factory.DataDictionaryToByteArray(cog);

            // The version string selects the layout to parse, so it has to be the one the bytes
            // were written in.
            var read = Factory.GetDataDictionary(data, "1.05.0.0");
            var converted = (Cog106)Factory.Convert(read, DataDictionaryVersion.Cog106);

            Assert.Equal(7, converted.PersonalSettings.Volume);
            // Param4 of 1.05 comes out as LastCalibrationDate in 1.06.
            Assert.Equal(1234567u, converted.SampleVectorManagements[1].DataDictionaryStructure.LastCalibrationDate);
            Assert.Equal(60000u, converted.MeasurementLogManagement.Param1);
            Assert.Equal(MedLibParameter.PpAll, converted.LastMeasurementResult.Results[0].Parameter);
            Assert.Equal(99f, converted.LastMeasurementResult.Results[0].Value);
            Assert.Equal(1UL << (int)MedLibParameter.PpAll | 1UL << (int)MedLibParameter.PpCBG, converted.History[2].DataDictionaryStructure.Results);
            // Converted entries get a valid header: Validity 0xA55A and, as the next assert checks
            // for the personal settings, a CRC16 over the structure's bytes.
            Assert.Equal(0xA55A, converted.History[2].Header.Validity);
            Assert.Equal(CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(converted.PersonalSettings)), converted.PersonalSettingsHeader.CRC);
            // The history array is sized to the 1.06 count, whatever the 1.05 count was.
            Assert.Equal(Cog106.HistoryCount, converted.History.Length);
        }

        [Fact]
        public void Mtx108ConvertedBackToMtx107KeepsWhatFitsTheOlderLayout()
        {
            // Backward conversion from MTX 1.08 to 1.07, with the target named by version string
            // instead of the enum.
            var mtx = new Mtx108(true);
            // Both management counters are rewritten, not copied: the 1.07 result must report its
            // own HistoryCount as the entry count and an index of 0.
            mtx.HistoryManagement = new AIO_DEF_HistoryManagementType { NumberOfEntries = 20, NextEntryIndex = 20 };
            mtx.History[15].DataDictionaryStructure.TimeStamp = 4242;
            // After conversion this reads 4464, which is 70000 - 65536, that is 70000 wrapped to
            // 16 bits.
            mtx.MeasurementLogManagement.Param1 = 70000;
            // LastCalibrationDate maps back to Param4 of the older layout.
            mtx.SampleVectorManagements[0].DataDictionaryStructure.LastCalibrationDate = 777;

            var converted = (Mtx107)Factory.Convert(mtx, "1.07.0.0");

            Assert.Equal(Mtx107.HistoryCount, converted.History.Length);
            Assert.Equal(4242u, converted.History[15].DataDictionaryStructure.TimeStamp);
            Assert.Equal(Mtx107.HistoryCount, converted.HistoryManagement.NumberOfEntries);
            Assert.Equal(0, converted.HistoryManagement.NextEntryIndex);
            Assert.Equal(4464, converted.MeasurementLogManagement.Param1);
            Assert.Equal(777u, converted.SampleVectorManagements[0].DataDictionaryStructure.Param4);
            // Entry 15 keeps its timestamp, yet its header validity is 0 after the backward
            // conversion.
            Assert.Equal(0, converted.History[15].Header.Validity);
        }

        [Fact]
        public void BinaryOfUnknownVersionIsRejected()
        {
            // Any image serves here; only the version string passed below is wrong.
            var data = Factory.DataDictionaryToByteArray(new Mtx107(true));

            Assert.Throws<DataDictionaryBadVersionException>(() => Factory.GetDataDictionary(data, "2.00.0.0"));
        }

        [Fact]
        public void ExcelWorkbookReadsBackTheWrittenDataDictionary()
        {
            var mtx = new Mtx107(true);
            // A valid header on the configuration block has to survive the workbook.
            mtx.MedLibConfigurationHeader.Validity = 0xA55A;
            mtx.MedLibConfiguration.MeasurementDuration = 45;
            mtx.MedLibConfiguration.Thresholds[7] = 300;
            mtx.DeviceCalibration.LightGain = 1.5f;
            mtx.SampleVectorManagements[2].DataDictionaryStructure.Param4 = 99999;
            // Sample 3 gets a header with Validity set and CRC left at 0; the header read back
            // must carry a CRC16 computed from the structure, as asserted below.
            mtx.Samples[3] = new DataDictionaryElementBundle<DataDictionaryHeader, MEDLIB_CBP_SampleType>
            {
                Header = new DataDictionaryHeader { Validity = 0xA55A },
                DataDictionaryStructure = new MEDLIB_CBP_SampleType { Systolic = 121, Diastolic = 79 }
            };
            mtx.MeasurementLogs[1].DataDictionaryStructure.Error = MedlibErrorType.MleCbgRefRequired;
            // Bit 32 checks that the history mask keeps its upper half through the workbook, not
            // only the low 32 bits.
            mtx.History[4].DataDictionaryStructure.Results = 1UL << 32;
            // A random temp file name keeps runs apart; the finally block removes the workbook
            // even when an assert fails.
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");

            try
            {
                Factory.ConvertDataDictionaryToExcel(mtx, DataDictionaryVersion.Mtx107, path);
                // The dictionary is rebuilt from the workbook alone; the cast throws unless the
                // workbook yields the 1.07 MTX layout it was written with.
                var read = (Mtx107)Factory.ConvertExcelToDataDictionary(path);

                Assert.Equal(0xA55A, read.MedLibConfigurationHeader.Validity);
                Assert.Equal(45, read.MedLibConfiguration.MeasurementDuration);
                Assert.Equal(300, read.MedLibConfiguration.Thresholds[7]);
                Assert.Equal(1.5f, read.DeviceCalibration.LightGain);
                Assert.Equal(99999u, read.SampleVectorManagements[2].DataDictionaryStructure.Param4);
                // Structure equality compares the whole sample, so every field of it must
                // round-trip.
                Assert.Equal(mtx.Samples[3].DataDictionaryStructure, read.Samples[3].DataDictionaryStructure);
                Assert.Equal(0xA55A, read.Samples[3].Header.Validity);
                Assert.Equal(CRC.CalculateCRC16(DataDictionaryFactory.StructureToByteArray(read.Samples[3].DataDictionaryStructure)), read.Samples[3].Header.CRC);
                Assert.Equal(MedlibErrorType.MleCbgRefRequired, read.MeasurementLogs[1].DataDictionaryStructure.Error);
                Assert.Equal(1UL << 32, read.History[4].DataDictionaryStructure.Results);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ValidationRejectsValueOutsideItsRange()
        {
            // The volume check marks the range's upper edge: with validation on (third argument
            // true), 10 converts and 11 throws.
            var cog = new CogDataDictionary(true);
            cog.PersonalSettings.Volume = 10;
            Factory.Convert(cog, DataDictionaryVersion.Cog106, true);
            cog.PersonalSettings.Volume = 11;

            var exception = Assert.Throws<DataDictionaryValidationException>(() => Factory.Convert(cog, DataDictionaryVersion.Cog106, true));
            // The exception message must name the field that failed.
            Assert.Contains("Volume", exception.Message);
        }
    }
}
