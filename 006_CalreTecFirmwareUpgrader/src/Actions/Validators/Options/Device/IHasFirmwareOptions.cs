using System.ComponentModel.DataAnnotations;
using CalreTec.Validation;
using CalreTec.Validation.ComponentModel.DataAnnotations;

namespace CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device
{
    /// <summary>
    /// Inherits Override from IHasOverrideOptions.
    /// </summary>
    public interface IHasFirmwareOptions : IHasOverrideOptions
    {
        /// <summary>Gets the full name of the firmware type as shown in the configuration file.</summary>
        [FirmwareType]
        [Display(Name = "Firmware Type(PreIntron, RNSA, Intron, Cablib..)")]
        string FirmwareType { get; }
        /// <summary>
        /// Version checking runs only in the Program validation group, unlike the type attribute.
        /// </summary>
        [FirmwareVersionAttribute(ValidationGroup = ValidationGroup.Program), Display(Name = "Firmware Version")]
        string FirmwareVersion { get; }
        [Display(Name = "Firmware Name")]
        string FirmwareDisplayName { get; }
    }
}
