/*
 * Holds a model type and a model version as settable strings.
 */
namespace CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device
{
    public interface IHasModelOptions
    {
        string ModelType { get; set; }
        string ModelVersion { get; set; }
    }
}
