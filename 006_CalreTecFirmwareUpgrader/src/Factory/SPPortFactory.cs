/*
 * Chooses and builds the firmware-update port for a USB device from its product ID. GetPort reads
 * the hexadecimal PID out of the device path, gets the underlying device from the injected port
 * factory, and then tests exact PIDs before masked family and variant bits, so an exact match wins
 * over a family match. Each branch pairs a port class with its serializer, and an unmatched ID
 * throws. The generic overload skips the lookup and builds the requested port type by reflection
 * with a serializer supplied by the caller.
 */
using CalreTec.Exceptions;
using CalreTec.FirmwareUpgrader.Factory;
using CalreTec.IO.Ports;
using CalreTec.IO.Ports.AiOBleRaw;
using CalreTec.IO.Ports.AiORaw;
using CalreTec.IO.Ports.SP;
using CalreTec.IO.Ports.USB;
using CalreTec.IO.ST;
using CalreTec.Platforms;
using CalreTec.Serializers.AiOSerializer;
using CalreTec.Serializers.AiOSerializer.Serializers;
using CalreTec.Serializers.ProtoBufStyle;
using Microsoft.Extensions.Logging;
using System;
using System.Globalization;

namespace CalreTec.FirmwareUpgrader.Factory
{
    public class SPPortFactory : ISPPortFactory
    {
        /// <summary>
        /// The top four bits of a PID select the family: 0x2345 &amp; 0xF000 gives 0x2000, so every
        /// PID from 0x2000 to 0x2FFF matches a family whose attribute Id falls in that range.
        /// </summary>
        private const ushort FamilyMask = 0xF000;
        /// <summary>
        /// Used only in the diabetiker branch to compare the second nibble: 0x2345 &amp; 0x0F00
        /// gives 0x0300.
        /// </summary>
        private const int VariantMask = 0x0F00;
        /// <summary>
        /// This is tested only after all the family checks fail, so it is reached only if no listed
        /// family Id has 0xF as its top nibble.
        /// </summary>
        private const ushort SwmxBleSimAirProductId = 0xFFFE;

        /// <summary>
        /// Each port built gets its own typed logger from this factory.
        /// </summary>
        private readonly ILoggerFactory _loggerFactory;
        private readonly IPortFactory _portFactory;

        public SPPortFactory(ILoggerFactory loggerFactory, IPortFactory portFactory)
        {
            _loggerFactory = loggerFactory;
            _portFactory = portFactory;
        }

        public ISPPort GetPort(string devicePath)
        {
            ISPPort port;

            // NumberStyles.HexNumber rejects a "0x" prefix and non-hex text with a
            // FormatException, and rejects values above FFFF with an OverflowException.
            ushort productId = ushort.Parse(USBHelper.GetPidFromDevicePath(devicePath), NumberStyles.HexNumber);
            // The device is obtained before any PID test, so it is created even when the method
            // ends by throwing NotSupportedException.
            var device = _portFactory.GetPort(devicePath);
            var family = (ushort)(productId & FamilyMask);
            // Each family key is masked the same way as productId, so equality means the two IDs
            // share a top nibble.
            var banana = (ushort)(CalreTecFirmware.GetAttribute(CalreTecFirmware.FirmwareType.BananaCore).Id & FamilyMask);
            var tinMan = (ushort)(CalreTecFirmware.GetAttribute(CalreTecFirmware.FirmwareType.CoreTinMan).Id & FamilyMask);
            var rapunzel = (ushort)(CalreTecFirmware.GetAttribute(CalreTecFirmware.FirmwareType.Rapunzel).Id & FamilyMask);
            var chs = (ushort)(CalreTecFirmware.GetAttribute(CalreTecFirmware.FirmwareType.ChiaroCss).Id & FamilyMask);
            var diabetiker = (ushort)(CalreTecFirmware.GetAttribute(CalreTecFirmware.FirmwareType.CoreDiabetiker).Id & FamilyMask);

            // These exact-PID checks come first because such a PID could also fall inside one of
            // the masked families tested later.
            if (productId == CalreTecCfu.GetAttribute(CalreTecCfu.CfuType.WeightSmartScale).Id)
            {
                port = new SPPort(_loggerFactory.CreateLogger<SPPort>(), device, new ProtoBufStyleSerializer());
            }
            else if (productId == CalreTecCfu.GetAttribute(CalreTecCfu.CfuType.BleDevelopmentPlatform).Id)
            {
                // The cast throws InvalidCastException if the port factory returned something
                // other than a DFUDevice for this path.
                port = new StDfuPort(_loggerFactory.CreateLogger<StDfuPort>(), (DFUDevice)device);
            }
            else if (productId == CalreTecCfu.GetAttribute(CalreTecCfu.CfuType.CalreTecDiabetikerDfinDfu).Id)
            {
                port = new StDfuPort(_loggerFactory.CreateLogger<StDfuPort>(), (DFUDevice)device);
            }
            else if (productId == CalreTecCfu.GetAttribute(CalreTecCfu.CfuType.ChiaroCoreBonder).Id)
            {
                port = new StDfuPort(_loggerFactory.CreateLogger<StDfuPort>(), (DFUDevice)device);
            }
            else if (productId == CalreTecCfu.GetAttribute(CalreTecCfu.CfuType.iChiaroBle).Id)
            {
                port = new StDfuPort(_loggerFactory.CreateLogger<StDfuPort>(), (DFUDevice)device);
            }
            else if (family == banana)
            {
                port = new AiOPort(_loggerFactory.CreateLogger<AiOPort>(), device,
                    new AiOSerializerFactory().CreateInstance(AiOFactoryId.Init));
            }
            else if (family == tinMan)
            {
                port = new AiOPort(_loggerFactory.CreateLogger<AiOPort>(), device,
                    new AiOSerializerFactory().CreateInstance(AiOFactoryId.Init));
            }
            else if (family == rapunzel)
            {
                // Inside the rapunzel family, this single PID uses the ProtoBuf-style SPPort and
                // every other member uses AiOPort.
                if (productId == CalreTecFirmware.GetAttribute(CalreTecFirmware.FirmwareType.RapunzelBleDevelopmentBoard).Id)
                {
                    port = new SPPort(_loggerFactory.CreateLogger<SPPort>(), device, new ProtoBufStyleSerializer());
                }
                else
                {
                    port = new AiOPort(_loggerFactory.CreateLogger<AiOPort>(), device,
                        new AiOSerializerFactory().CreateInstance(AiOFactoryId.Init));
                }
            }
            else if (family == chs)
            {
                port = new AiOPort(_loggerFactory.CreateLogger<AiOPort>(), device,
                    new AiOSerializerFactory().CreateInstance(AiOFactoryId.Init));
            }
            else if (family == diabetiker)
            {
                // Only the variant nibble is compared here, because the family nibble already
                // matched and the low byte is ignored. For example, a PID with variant bits 0x0300
                // matches if any of these four Ids also has 0x0300.
                int dfIn = CalreTecFirmware.GetAttribute(CalreTecFirmware.FirmwareType.CalretecDiaDfIn).Id & VariantMask;
                int devBoard = CalreTecFirmware.GetAttribute(CalreTecFirmware.FirmwareType.NanoDiabetikerDevBoard).Id & VariantMask;
                int bonder = CalreTecFirmware.GetAttribute(CalreTecFirmware.FirmwareType.DiabetikerNanoBonder).Id & VariantMask;
                int nano = CalreTecFirmware.GetAttribute(CalreTecFirmware.FirmwareType.DiabetikerNano).Id & VariantMask;
                var variant = productId & VariantMask;

                if (variant == dfIn || variant == devBoard || variant == bonder || variant == nano)
                {
                    port = new AiOPort(_loggerFactory.CreateLogger<AiOPort>(), device,
                        new AiOSerializerFactory().CreateInstance(AiOFactoryId.Init));
                }
                else
                {
                    // Any other variant in this family falls back to the ProtoBuf-style SPPort.
                    port = new SPPort(_loggerFactory.CreateLogger<SPPort>(), device, new ProtoBufStyleSerializer());
                }
            }
            else if (productId == SwmxBleSimAirProductId)
            {
                // This is the only branch that builds a BLE port, and it pairs it with the InitBle
                // serializer.
                port = new AiOBlePort(_loggerFactory.CreateLogger<AiOBlePort>(), device,
                    new AiOSerializerFactory().CreateInstance(AiOFactoryId.InitBle));
            }
            else
            {
                // The ID appears in decimal in the message, even though it was parsed from hex.
                throw new NotSupportedException("Not supported class product ID: " + productId);
            }
            return port;
        }

        /// <summary>
        /// No PID check is done here. T needs a public constructor that accepts the logger, the
        /// device and the serializer in that order, or Activator.CreateInstance throws
        /// MissingMethodException at run time.
        /// </summary>
        public ISPPort GetPort<T>(string devicePath, CalreTec.Serialization.ISerializable aiOSerializer) where T : ISPPort
        {
            var device = _portFactory.GetPort(devicePath);
            object port = Activator.CreateInstance(typeof(T), _loggerFactory.CreateLogger<T>(), device, aiOSerializer);
            return (ISPPort)port;
        }
    }
}
