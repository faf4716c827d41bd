/*
 * Creates a general IPort for the given device path.
 */
using CalreTec.IO.Ports;

namespace CalreTec.FirmwareUpgrader.Factory
{
    public interface IPortFactory
    {
        IPort GetPort(string devicePath);
    }
}
