/*
 * Immutable holder of a port's name, baud rate, parity, data bits and stop bits, using the
 * System.IO.Ports enums. The constructor does no validation, so any values are stored as given.
 */
using System.IO.Ports;

namespace CalreTec.IO.Ports
{
    /// <summary>
    /// Line settings of a serial port.
    /// </summary>
    public class SerialPortProperties
    {
        public SerialPortProperties(string portName, int baudeRate, Parity parity, int dataBits, StopBits stopBits)
        {
            PortName = portName;
            BaudeRate = baudeRate;
            Parity = parity;
            DataBits = dataBits;
            StopBits = stopBits;
        }

        public string PortName { get; }
        public int BaudeRate { get; }
        public Parity Parity { get; }
        public int DataBits { get; }
        public StopBits StopBits { get; }
    }
}
