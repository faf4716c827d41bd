/*
 * Creates an ISPPort for a device path, where IPortFactory returns an IPort.
 */
using CalreTec.IO.Ports;

namespace CalreTec.FirmwareUpgrader.Factory
{
    public interface ISPPortFactory
    {
        ISPPort GetPort(string devicePath);
    }
}
