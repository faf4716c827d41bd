/*
 * Read-only package location, registered as a service by the view model locator.
 */
namespace MeldeDex.Types
{
    public interface IFirmwarePackageLocation
    {
        string Location { get; }
    }
}
