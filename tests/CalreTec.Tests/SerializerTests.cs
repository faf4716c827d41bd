/*
 * Round-trips messages through the AiO serializers that AiOSerializerFactory makes for several
 * factory ids, and through ProtoBufStyleSerializer. The tests check exact bytes, field values
 * after a read, and the refusal of messages a serializer does not know. Each AiO serializer
 * handles only the messages of its factory id, and ProtoBufStyleSerializer reads LicenseInfo only
 * after its assembly's catalog is added. XmlReflectionImporter checks the XML mapping of the
 * result history entries.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using CalreTec.FirmwareUpgrader.Types.Device;
using CalreTec.Serializers.AiOSerializer;
using CalreTec.Serializers.AiOSerializer.AiOMessageTypesFactory.Factory;
using CalreTec.Serializers.AiOSerializer.KnownTypes.AiOAttributes;
using CalreTec.Serializers.AiOSerializer.Messages.BLE.Common.Requests;
using CalreTec.Serializers.AiOSerializer.Messages.Common.Request;
using CalreTec.Serializers.AiOSerializer.Messages.Common.Response;
using CalreTec.Serializers.AiOSerializer.Messages.Response;
using CalreTec.Serializers.AiOSerializer.Serializers;
using CalreTec.Serializers.ProtoBufStyle;
using Xunit;

namespace CalreTec.Tests
{
    public class SerializerTests
    {
        [Fact]
        public void AiO_RequestAndResponseRoundTripByteForByte()
        {
            var serializer = new AiOSerializerFactory().CreateInstance(AiOFactoryId.MTX108);

            var request = new SetLedsMessage { LED_625_Value = 0x0102, LED_740_Value = 3, LED_850_Value = 4, LED_940_Value = 0x0fff };
            var requestBytes = serializer.Serialize(request);
            // The LED values follow three leading bytes, each written low byte first: 0x0102
            // becomes 0x02, 0x01, and 0x0fff becomes 0xff, 0x0f.
            Assert.Equal(new byte[] { 70, 0, 2, 0x02, 0x01, 3, 0, 4, 0, 0xff, 0x0f }, requestBytes);
            // Deserializing and then serializing again must give the same bytes.
            Assert.Equal(requestBytes, serializer.Serialize(serializer.Deserialize(requestBytes)));

            var response = new DeviceIdentificationMessage { PartNumber = 7, SerialNumber = "SN00000000000042", McuFirmwareVersion = 0x0105 };
            var responseBytes = serializer.Serialize(response);
            Assert.Equal(3 + 2 + 16 * 2 + 9 * 2, responseBytes.Length);
            var read = (DeviceIdentificationMessage)serializer.Deserialize(responseBytes);
            Assert.Equal("SN00000000000042", read.SerialNumber);
            // McuFirmwareVer formats the raw 0x0105 as 1.05.
            Assert.Equal("1.05", read.McuFirmwareVer);
            Assert.Equal(responseBytes, serializer.Serialize(read));
        }

        [Fact]
        public void AiO_VersionStringReadsBackAsTheSameVersion()
        {
            var message = new DeviceIdentificationMessage { McuFirmwareVersion = 0x0123, HardwareVersion = 0x0a63 };
            // Each formatted version is assigned back to itself and must parse to the raw value it
            // came from, here 0x0123 and 0x0a63.
            message.McuFirmwareVer = message.McuFirmwareVer;
            message.HardwareVer = message.HardwareVer;
            Assert.Equal(0x0123, message.McuFirmwareVersion);
            Assert.Equal(0x0a63, message.HardwareVersion);
        }

        [Fact]
        public void AiO_StringsShorterThanTheirLengthRoundTrip()
        {
            var serializer = new AiOSerializerFactory().CreateInstance(AiOFactoryId.MTX108);

            // A fixed-length string is padded with NUL chars.
            var identification = (DeviceIdentificationMessage)serializer.Deserialize(serializer.Serialize(new DeviceIdentificationMessage { McuFirmwareVersion = 0x0105 }));
            // The unset serial number reads back as an empty string, not null.
            Assert.Equal("", identification.SerialNumber);
            Assert.Equal(0x0105, identification.McuFirmwareVersion);

            // A string ending before the length in its size field does not shift the fields after it.
            var person = new DeviceAiOPersonalzationMessage { firstName = "Al", firstNameLength = 4, lastName = "Bo", lastNameLength = 2 };
            // firstNameLength 4 is longer than the 2 characters of Al, yet lastName must still
            // read as Bo.
            var read = (DeviceAiOPersonalzationMessage)serializer.Deserialize(serializer.Serialize(person));
            Assert.Equal("Al", read.firstName);
            Assert.Equal("Bo", read.lastName);
        }

        [Fact]
        public void Xml_ResultHistoryEntriesMapEachElementNameOnce()
        {
            // The mapping step of new XmlSerializer(type); the generated reader is not built here,
            // as it also refuses CommonMessage's protected setters.
            foreach (var type in new[] { typeof(ResultHistoryEntry), typeof(CGMResultHistoryEntry_DD106), typeof(MTXResultHistoryEntry) })
                Assert.NotNull(new XmlReflectionImporter().ImportTypeMapping(type));
        }

        [Fact]
        public void AiO_BleSerializerWritesTwoByteHeader()
        {
            var serializer = new AiOSerializerFactory().CreateInstance(AiOFactoryId.MTXBle108);
            var bytes = serializer.Serialize(new SetVirtualArmCuffMessage { virtualArmCuff = BleArmCuff.SmallCuff });
            // The first two bytes, 7 and 0, are the header, and the cuff value follows.
            Assert.Equal(new byte[] { 7, 0, 2, 0 }, bytes);
            // Reading the bytes back gives the same cuff value.
            Assert.Equal(BleArmCuff.SmallCuff, ((SetVirtualArmCuffMessage)serializer.Deserialize(bytes)).virtualArmCuff);
        }

        [Fact]
        public void AiO_SerializerRefusesMessageOutsideItsDataDictionary()
        {
            var serializer = new AiOSerializerFactory().CreateInstance(AiOFactoryId.Cog105);
            // SetLedsMessage is not in the Cog105 set, so Serialize throws NotSupportedException
            // instead of writing bytes.
            Assert.Throws<NotSupportedException>(() => serializer.Serialize(new SetLedsMessage()));
        }

        [Fact]
        public void AiO_EveryFactoryIdComposesItsMessageSet()
        {
            // Enum.GetValues covers every id, so any id that has no message set fails here.
            foreach (AiOFactoryId id in Enum.GetValues(typeof(AiOFactoryId)))
                Assert.NotEmpty(new AiOMessageTypesFactory().CreateInstance(id).Types);
        }

        [Fact]
        public void ProtoBufStyle_MessageRoundTripsFromLongerBuffer()
        {
            var serializer = new ProtoBufStyleSerializer();
            serializer.AddCatalog(typeof(LicenseInfo).Assembly);
            var license = new LicenseInfo(12, 2000000000u, 1600000000u, 7);
            var bytes = serializer.Serialize(license);

            // A receive buffer is longer than the message; the rest is ignored.
            var read = (LicenseInfo)serializer.Deserialize(bytes.Concat(new byte[64]).ToArray());
            Assert.Equal(12u, read.MeasurementCount);
            Assert.Equal(2000000000u, read.ExpirationDateTime);
            Assert.Equal(1600000000u, read.ModifiedDateTime);
            Assert.Equal(0u, read.CRC);
            // The fields read back serialize to the original bytes, which shows that none of the
            // 64 extra bytes were taken into the message.
            Assert.Equal(bytes, serializer.Serialize(read));
        }

        [Fact]
        public void ProtoBufStyle_UnknownWireTypeIsRefused()
        {
            var bytes = new ProtoBufStyleSerializer().Serialize(new LicenseInfo());
            // The reading serializer has no catalog added, and Deserialize must throw
            // NotSupportedException for these bytes.
            Assert.Throws<NotSupportedException>(() => new ProtoBufStyleSerializer().Deserialize(bytes));
        }
    }
}
