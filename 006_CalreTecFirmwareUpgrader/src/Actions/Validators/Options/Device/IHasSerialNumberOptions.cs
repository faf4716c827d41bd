/*
 * Adds an attribute-checked serial number string to the override option it inherits.
 */
using System.ComponentModel.DataAnnotations;
using CalreTec.Validation.ComponentModel.DataAnnotations;

namespace CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device
{
    public interface IHasSerialNumberOptions : IHasOverrideOptions
    {
        [SerialNumberAttribute, Display(Name = "Serial Number")]
        string SerialNumber { get; }
    }
}
