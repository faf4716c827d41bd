/*
 * Exposes a data dictionary version and a medical library version as strings.
 */
namespace CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device
{
    public interface IHasMedicalSubSysWithDDOptions
    {
         string DataDictionaryVersion { get; }

         string MedicalLibraryVersion { get; }
    }
}
