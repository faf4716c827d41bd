// Stand-in for TI's AISLib (not served here): the host side of the AIS boot over UART as
// SecureUartHost drives it. It waits for the target's BOOTME, syncs on the start word, then sends
// each command of the AIS image with an opcode handshake and its arguments, and ends on Jump &
// Close once the target reports DONE.
using System;
using System.Text;
using System.Threading;

namespace TI.AISLib
{
    public enum AisSecureType { NONE, GENERIC }

    public enum AisHostType { UART }

    public enum AisStatus { IN_PROGRESS, COMPLETE, ERROR }

    public delegate AisStatus AisIoCallback(byte[] buffer, int index, int size, int timeout);

    public class AIS_Parser
    {
        private const uint MagicWord = 0x41504954;
        private const uint XmtStartWord = 0x58535441;
        private const uint RcvStartWord = 0x52535441;
        private const uint JumpClose = 0x58535906;

        private readonly Action<string> _log;
        private readonly AisIoCallback _read;
        private readonly AisIoCallback _write;
        private readonly CancellationToken _token;

        public AIS_Parser(AisHostType hostType, AisSecureType secureType, Action<string> log, AisIoCallback read, AisIoCallback write, CancellationToken token)
        {
            _log = log;
            _read = read;
            _write = write;
            _token = token;
        }

        public bool WaitBootme { get; set; }

        // milliseconds between two commands
        public int OpcodeDelay { get; set; }

        // milliseconds for each read
        public int IoTimeout { get; set; }

        public event EventHandler BootmeArrived;

        public AisStatus boot(byte[] ais)
        {
            if (ais.Length < 4 || BitConverter.ToUInt32(ais, 0) != MagicWord)
            {
                _log("AIS magic word not found.");
                return AisStatus.ERROR;
            }

            if (WaitBootme)
            {
                var seen = new StringBuilder();
                var b = new byte[1];
                while (!seen.ToString().EndsWith("BOOTME"))
                {
                    _read(b, 0, 1, -1);
                    seen.Append((char)b[0]);
                }
                BootmeArrived?.Invoke(this, EventArgs.Empty);
            }

            if (Exchange(XmtStartWord) != RcvStartWord)
            {
                _log("Start word sync failed.");
                return AisStatus.ERROR;
            }

            var pos = 4;
            while (pos + 4 <= ais.Length)
            {
                _token.ThrowIfCancellationRequested();
                Thread.Sleep(OpcodeDelay);
                var opcode = BitConverter.ToUInt32(ais, pos);
                var argBytes = ArgumentLength(opcode, ais, pos + 4);
                if (argBytes < 0 || pos + 4 + argBytes > ais.Length)
                {
                    _log($"Unknown AIS command 0x{opcode:X8} at offset {pos}.");
                    return AisStatus.ERROR;
                }

                if (Exchange(opcode) != ((opcode & 0x00FFFFFF) | 0x52000000))
                {
                    _log($"Opcode sync failed for 0x{opcode:X8}.");
                    return AisStatus.ERROR;
                }

                _write(ais, pos + 4, argBytes, IoTimeout);
                pos += 4 + argBytes;
                if (opcode == JumpClose)
                {
                    var done = new byte[8];
                    _read(done, 0, done.Length, IoTimeout);
                    return Encoding.ASCII.GetString(done).Contains("DONE") ? AisStatus.COMPLETE : AisStatus.ERROR;
                }
            }

            _log("AIS image ended without Jump & Close.");
            return AisStatus.ERROR;
        }

        private uint Exchange(uint word)
        {
            _write(BitConverter.GetBytes(word), 0, 4, IoTimeout);
            var answer = new byte[4];
            _read(answer, 0, 4, IoTimeout);
            return BitConverter.ToUInt32(answer, 0);
        }

        // Bytes that follow the opcode; -1 for an opcode this host does not know.
        private static int ArgumentLength(uint opcode, byte[] ais, int args)
        {
            switch (opcode)
            {
                case 0x58535901: // section load: address, size, data
                case 0x58535909: // encrypted section load
                    return args + 8 > ais.Length ? -1 : 8 + (int)((BitConverter.ToUInt32(ais, args + 4) + 3) & ~3u);
                case 0x58535902: return 8;  // request CRC: value, seek
                case 0x58535903:             // enable CRC
                case 0x58535904:             // disable CRC
                case 0x58535908: return 0;  // start over
                case 0x58535905:             // jump
                case JumpClose: return 4;
                case 0x58535907:             // set
                case 0x5853590A: return 16; // section fill
                case 0x5853590D:             // function execute: index and argument count, arguments
                    return args + 4 > ais.Length ? -1 : 4 + 4 * (int)(BitConverter.ToUInt32(ais, args) >> 16);
                default: return -1;
            }
        }
    }
}
