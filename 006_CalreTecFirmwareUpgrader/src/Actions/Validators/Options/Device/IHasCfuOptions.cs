/*
 * Declares the CFU settings as strings that carry validation and display attributes. Through
 * IHasOverrideOptions it also carries the Override text that CfuSuitabilityValidator parses.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CalreTec.Validation;
using CalreTec.Validation.ComponentModel.DataAnnotations;

namespace CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device
{
    public interface IHasCfuOptions : IHasOverrideOptions
    {
        [CfuType, Display(Name = "CFU Type(CalreTec1, CalreTec3, CalreTecPro, CAS, KE)")]
        string CfuType { get; }
        /// <summary>
        /// This version check runs only in the Program validation group.
        /// </summary>
        [CfuVersion(ValidationGroup = ValidationGroup.Program), Display(Name = "CFU Version")]
        string CfuVersion { get; }
        [Display(Name = "CFU Name")]
        string CfuDisplayName { get; }
    }
}
