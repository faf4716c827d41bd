/*
 * Picks and builds the transport port for a device path from its USB product id. Some CFU product
 * ids are matched exactly first. Next, the top four bits of the id are compared with the top four
 * bits of each firmware type's id. Last, one more exact id is checked. Each branch creates a
 * bulk-in/bulk-out port, a DFU port, an AiO port or a BLE port, and an id that matches no branch
 * throws NotSupportedException.
 */
using System;
using System.Globalization;
using CalreTec.IO.Ports;
using CalreTec.IO.Ports.AiOBleRaw;
using CalreTec.IO.Ports.AiORaw;
using CalreTec.IO.Ports.BLE;
using CalreTec.IO.Ports.USB;
using CalreTec.IO.ST;
using CalreTec.Platforms;
using CalreTec.WinWrappers.WinUSB;
using Microsoft.Extensions.Logging;

namespace CalreTec.FirmwareUpgrader.Factory
{
    public class PortFactory : IPortFactory
    {
        private readonly ILoggerFactory _loggerFactory;

        public PortFactory(ILoggerFactory loggerFactory)
        {
            _loggerFactory = loggerFactory;
        }

        public IPort GetPort(string devicePath)
        {
            IPort port;
            // Hex parsing as in the devices factory: a malformed or oversized id throws
            // FormatException or OverflowException.
            var pid = ushort.Parse(USBHelper.GetPidFromDevicePath(devicePath), NumberStyles.HexNumber);

            // Only the top nibble is kept, so an id of 0x2345 gives the prefix 0x2000. It is then
            // compared with the same nibble of each firmware type's id.
            var aoPrefix = (ushort) (pid & 0xF000);
            var aoStandardPrefix = (ushort) (CalreTecFirmware.GetAttribute(CalreTecFirmware.FirmwareType.AoStandard).Id & 0xF000);
            var aoProfessionalPrefix = (ushort)(CalreTecFirmware.GetAttribute((CalreTecFirmware.FirmwareType.AoProfessional)).Id & 0xF000);
            var aoControlPrefix = (ushort) (CalreTecFirmware.GetAttribute(CalreTecFirmware.FirmwareType.AoControl).Id & 0xF000);
            var aoUpsPrefix = (ushort) (CalreTecFirmware.GetAttribute(CalreTecFirmware.FirmwareType.AoUps).Id & 0xF000);
            var aoHmiPrefix = (ushort) (CalreTecFirmware.GetAttribute(CalreTecFirmware.FirmwareType.AoHmi).Id & 0xF000);

            // The exact CFU ids are tested before any prefix test. A CFU id that happens to share
            // a firmware prefix still gets its CFU port.
            if (pid == CalreTecCfu.GetAttribute(CalreTecCfu.CfuType.AimoBle).Id)
            {
                port = new BulkInBulkOutDevice(_loggerFactory.CreateLogger<BulkInBulkOutDevice>(), devicePath, null);
            }
            else if (pid == CalreTecCfu.GetAttribute(CalreTecCfu.CfuType.Aimo).Id || pid == CalreTecCfu.GetAttribute(CalreTecCfu.CfuType.AimoBleProgrammer).Id ||
                     pid == CalreTecCfu.GetAttribute(CalreTecCfu.CfuType.AimoBleProgrammerBootLoader).Id || pid == CalreTecCfu.GetAttribute(CalreTecCfu.CfuType.AimoProgrammer).Id)
            {
                // The DFU port wraps a DFUWrapper opened on the same path. Each of them gets its
                // own logger.
                port = new DFUDevice(_loggerFactory.CreateLogger<DFUDevice>(), new DFUWrapper(_loggerFactory.CreateLogger<DFUWrapper>(), devicePath));
            }
            else if (aoPrefix == aoStandardPrefix)
            {
                port = new AiODevice(_loggerFactory.CreateLogger<AiODevice>(), devicePath, null);
            }
            else if (aoPrefix == aoProfessionalPrefix)
            {
                port = new AiODevice(_loggerFactory.CreateLogger<AiODevice>(), devicePath, null);
            }
            else if (aoPrefix == aoControlPrefix)
            {
                // Within the control family, only the exact programmer id uses a bulk port, and
                // the family's other ids use an AiO port.
                if (pid == CalreTecFirmware.GetAttribute(CalreTecFirmware.FirmwareType.AoControlProgrammer).Id)
                {
                    port = new BulkInBulkOutDevice(_loggerFactory.CreateLogger<BulkInBulkOutDevice>(), devicePath, null);
                }
                else
                {
                    port = new AiODevice(_loggerFactory.CreateLogger<AiODevice>(), devicePath, null);
                }
            }
            else if (aoPrefix == aoUpsPrefix)
            {
                port = new AiODevice(_loggerFactory.CreateLogger<AiODevice>(), devicePath, null);
            }
            else if (aoPrefix == aoHmiPrefix)
            {
                port = new BulkInBulkOutDevice(_loggerFactory.CreateLogger<BulkInBulkOutDevice>(), devicePath, null);
            }
            else if (pid == 0xFFFE)
            {
                port = new BleDevice(_loggerFactory.CreateLogger<BleDevice>(), devicePath);
            }
            else
            {
                // The unsupported id is shown in decimal, not in the hex form of the path.
                throw new NotSupportedException($"Not supported class product ID: {pid}");
            }

            return port;
        }
    }
}
