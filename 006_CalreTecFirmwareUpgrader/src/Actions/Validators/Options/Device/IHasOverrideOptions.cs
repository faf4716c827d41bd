/*
 * Supplies the override flag as text, which CfuSuitabilityValidator parses as a boolean.
 */
using CalreTec.Validation.ComponentModel.DataAnnotations;

namespace CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device
{
    public interface IHasOverrideOptions    
    {
        [BoolType]
        string Override {get;}
    }
}
