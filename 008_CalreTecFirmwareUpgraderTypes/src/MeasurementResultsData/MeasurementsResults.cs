/*
 * Groups a list of clinical parameter results; the list is null until assigned.
 */
using System.Collections.Generic;

namespace CalreTec.FirmwareUpgrader.Types.MeasurementResultsData
{
    public class MeasurementsResults
    {
        public List<ClinicalParametersResults> ClinicalParametersResults { get; set; }
    }
}
