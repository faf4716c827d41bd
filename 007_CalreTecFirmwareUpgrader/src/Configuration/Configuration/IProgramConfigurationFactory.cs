/*
 * Declares how program configurations are produced: loaded from a file path or from in-memory
 * bytes, cloned in full, or cloned cheaply for read-only use.
 */
using System.Xml.Serialization;

namespace CalreTec.FirmwareUpgrader.Configuration.Configuration
{
    public interface IProgramConfigurationFactory
    {
        IProgramConfiguration Load(string fileName);
        IProgramConfiguration Load(byte[] data);
        IProgramConfiguration DeepClone(IProgramConfiguration configuration);

        IProgramConfiguration CloneForReadOnlyOperations(IProgramConfiguration configuration);

    }

}
