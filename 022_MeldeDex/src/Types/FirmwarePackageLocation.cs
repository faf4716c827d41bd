/*
 * Immutable holder for a package location string, set once in the constructor.
 */
namespace MeldeDex.Types
{
    public class FirmwarePackageLocation : IFirmwarePackageLocation
    {
        public string Location { get; }

        public FirmwarePackageLocation(string location)
        {
            Location = location;
        }
    }
}
