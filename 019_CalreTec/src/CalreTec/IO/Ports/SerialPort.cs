/*
 * Wraps a System.IO.Ports.SerialPort with default settings for the given name. Open and Close run
 * on the thread pool so callers can await them, and any error from either surfaces through the
 * returned task.
 */
using System.Threading.Tasks;

namespace CalreTec.IO.Ports
{
    /// <summary>
    /// A serial port opened and closed as a task.
    /// </summary>
    public class SerialPort
    {
        private readonly System.IO.Ports.SerialPort _port;

        public SerialPort(string portName)
        {
            _port = new System.IO.Ports.SerialPort(portName);
        }

        public static string[] GetPortNames()
        {
            return System.IO.Ports.SerialPort.GetPortNames();
        }

        public Task Open()
        {
            return Task.Run(() => _port.Open());
        }

        public Task Close()
        {
            return Task.Run(() => _port.Close());
        }
    }
}
