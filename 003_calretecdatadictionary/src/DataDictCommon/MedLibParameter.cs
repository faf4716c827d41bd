/*
 * Lists the MedLib parameters with implicit values counting up from 0, so PpAll, the last member,
 * equals 32.
 */
namespace calretec.datadictionary.DataDictCommon
{
    public enum MedLibParameter
    {
        ppPPR,
        PpSpO2,
        PpSystolic,
        PpDiastolic,
        PpCBG,
        PpHemoglobin,
        PpPO2,
        PpPCO2,
        /// <summary>
        /// Values 0 to 7 match LegacyCOGMedLibParameter name for name; legacy PpAll is 8, which
        /// here is PpHematocrit, and inserting a member shifts every later value.
        /// </summary>
        PpHematocrit,
        PpBloodViscosity,
        PpCardiacOutput,
        PpMap,
        PpCapillaryPh,
        PpCapillaryCo2,
        PpRedBloodCellsCount,
        PpStrokeVolume,
        PpHgbA1C,
        PpO2,
        PpWbc,
        PpPlt,
        PpK,
        PpNa,
        PpCa,
        PpCl,
        PpBili,
        PpAlt,
        PpHpi,
        PpBloodVelocity,
        PpBicarbonate,
        PpSvO2,
        PpParam4,
        PpParam5,
        PpAll
    }
}
