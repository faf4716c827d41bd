namespace calretec.datadictionary.COG._105
{
    /// <summary>
    /// Legacy MedLib Parameters used on v_1_05 and v_1_06
    /// Now they are mapped to the MedLibParameters
    /// </summary>
    public enum LegacyCOGMedLibParameter
    {
        /// <summary>
        /// Order matters: these values share positions with the first eight MedLibParameter
        /// members, so reordering breaks numeric mapping between them.
        /// </summary>
        ppPPR,
        PpSpO2,
        PpSystolic,
        PpDiastolic,
        PpCBG,
        PpHemoglobin,
        PpPO2,
        PpPCO2,
        /// <summary>
        /// PpAll sits at 8 here but at 32 in MedLibParameter, so it must be mapped by name, not by
        /// number.
        /// </summary>
        PpAll
    }

}
