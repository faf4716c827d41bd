using Microsoft.WindowsAzure.Storage;
using CalreTec.IO.MemDotH;
using CalreTec.IO.ST;
using CalreTec.FirmwareUpgrader.Types;


namespace MeldeDex.References
{
    /// <summary>
    /// This class is nessesery to prevent IDE intellisense to show and error for missing assemblies.
    /// </summary>
    class DummyForMissingReferences
    {
        /// <summary>
        /// Referring to these types ties their assemblies to the project so the editor resolves
        /// them; the variables are never read.
        /// </summary>
        static DummyForMissingReferences()
        {
            var x1 = typeof(CloudStorageAccount);
            var x2 = typeof(DeviceMemoryInterfaceException);
            var x3 = typeof(DFUDevice);
            var x4 = typeof(DeviceInformationMissingExceptionException);
        }
    }
}
