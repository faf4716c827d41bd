/*
 * Checks the SOAP requests UpdaterModel produces for the firmware updater service without sending
 * anything over the network. SentMessages is attached to the updater client as an endpoint
 * behaviour; it keeps a copy of each outgoing message and then throws, so every call that reaches
 * the channel ends in InvalidOperationException. Argument tests assert that nothing was captured;
 * the others take the single captured message and parse it, with ReadRequest checking the SOAP
 * version, action and wrapper element before reading the request contract.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading.Tasks;
using CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater;
using CalreTec.FirmwareUpgrader.WCF.IRegionServices;
using CalreTec.FirmwareUpgrader.WCF.IUpdater;
using Xunit;
using SignInDetails = CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms.SignInDetails;

namespace CalreTec.Tests
{
    public class UpdaterModelTests
    {
        /// <summary>
        /// Prefix for both the SOAP action header (namespace + "FirmwareUpdater/" + operation) and
        /// the namespace of the body elements.
        /// </summary>
        private const string ServiceNs = "http://www.calretec.com/FirmwareUpdater/service/2013/10/";

        /// <summary>Keeps each message the client's formatter wrote and stops it before it is sent.</summary>
        private class SentMessages : List<Message>, IEndpointBehavior, IClientMessageInspector
        {
            public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection parameters) { }
            /// <summary>
            /// Registering itself as a client message inspector is what makes BeforeSendRequest run
            /// for every outgoing call; the other interface members do nothing.
            /// </summary>
            public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime runtime) { runtime.ClientMessageInspectors.Add(this); }
            public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher dispatcher) { }
            public void Validate(ServiceEndpoint endpoint) { }
            public void AfterReceiveReply(ref Message reply, object correlationState) { }

            public object BeforeSendRequest(ref Message request, IClientChannel channel)
            {
                // Buffering lets a readable copy be kept after the request is consumed;
                // int.MaxValue places no size limit on what is buffered.
                var buffer = request.CreateBufferedCopy(int.MaxValue);
                Add(buffer.CreateMessage());
                // Throwing stops the message before transport, so no service needs to be running;
                // tests expect this exception from each call that got this far.
                throw new InvalidOperationException("Not sent.");
            }
        }

        /// <summary>The model as ViewModelLocator builds it, with clients addressed to this machine.</summary>
        private static UpdaterModel NewModel(SentMessages sent)
        {
            var binding = new BasicHttpBinding();
            // The address is never contacted by updater calls, because the inspector throws before
            // sending.
            var updaterClient = new FirmwareUpdaterClient(binding, new EndpointAddress("http://127.0.0.1:9/IFirmwareUpdater.svc"));
            updaterClient.Endpoint.EndpointBehaviors.Add(sent);
            var regionClient = new RegionServicesClient(binding, new EndpointAddress("http://127.0.0.1:9/IRegionServices.svc"));
            // The application information and credentials given here are what the request tests
            // read back from the captured messages.
            return new UpdaterModel(new CalreTec.Types.Application.ApplicationInformation("MeldeDex", "instance-1"), null, updaterClient, regionClient,
                new CalreTec.Types.Authentication.RequestAuthentication { UserName = "jane", Password = "secret" });
        }

        private static T ReadRequest<T>(Message message, string operation)
        {
            Assert.Equal(MessageVersion.Soap11, message.Version);
            Assert.Equal(ServiceNs + "FirmwareUpdater/" + operation, message.Headers.Action);
            var body = message.GetReaderAtBodyContents();
            Assert.Equal(operation, body.LocalName);
            Assert.Equal(ServiceNs, body.NamespaceURI);
            // Moves past the operation wrapper element so the serializer starts at the element
            // named "request".
            body.ReadStartElement();
            return (T)new DataContractSerializer(typeof(T), "request", ServiceNs).ReadObject(body);
        }

        private static CalreTec.Platforms.Device.DeviceInformation Device()
        {
            return new CalreTec.Platforms.Device.DeviceInformation { SerialNumber = "000000000012345", ModelDisplayName = "Model", FirmwareDisplayName = "Firmware" };
        }

        [Fact]
        public async Task SignInWithoutUserNameIsRefusedBeforeAnyCall()
        {
            var sent = new SentMessages();
            // An empty list shows the null user name was refused before the client produced a
            // message.
            await Assert.ThrowsAsync<ArgumentNullException>(() => NewModel(sent).SignIn(new SignInDetails(null, "secret")));
            Assert.Empty(sent);
        }

        [Fact]
        public async Task LatestFirmwareVersionWithoutDeviceIsRefusedBeforeAnyCall()
        {
            var sent = new SentMessages();
            var error = await Assert.ThrowsAsync<ArgumentException>(() => NewModel(sent).GetLatestFirmwareVersionInfoAsync(null));
            // The expected text must match the model's message exactly, character for character.
            Assert.Equal("Device info can't be  null.", error.Message);
            Assert.Empty(sent);
        }

        [Fact]
        public async Task SignInSendsTheContractsSoapMessage()
        {
            var sent = new SentMessages();
            await Assert.ThrowsAsync<InvalidOperationException>(() => NewModel(sent).SignIn(new SignInDetails("jane", "secret")));

            // Assert.Single also proves that the sign-in produced exactly one message.
            var request = ReadRequest<SignInRequest>(Assert.Single(sent), "SignIn");
            Assert.Equal("jane", request.SignInData.UserName);
            Assert.Equal("secret", request.SignInData.Password);
            Assert.Equal("MeldeDex", request.ApplicationInfo.ApplicationName);
        }

        [Fact]
        public async Task LatestFirmwareVersionSendsDeviceAndCredentials()
        {
            var sent = new SentMessages();
            await Assert.ThrowsAsync<InvalidOperationException>(() => NewModel(sent).GetLatestFirmwareVersionInfoAsync(Device()));

            var request = ReadRequest<LatestFirmwareVersionRequest>(Assert.Single(sent), "GetLatestFirmwareVersionInfo");
            Assert.Equal("000000000012345", request.DeviceInfo.SerialNumber);
            Assert.Equal("Model", request.DeviceInfo.ModelDisplayName);
            Assert.Equal("jane", request.Authentication.UserName);
            Assert.Equal("instance-1", request.ApplicationInfo.ApplicationInstanceId);
        }

        /// <summary>Returns at most three bytes per Read, as a network stream may.</summary>
        private class TrickleStream : System.IO.MemoryStream
        {
            public TrickleStream(byte[] bytes) : base(bytes) { }
            /// <summary>
            /// Caps every read at 3 bytes, so the 10-byte package arrives as reads of 3, 3, 3 and 1
            /// bytes before a 0 signals the end.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, Math.Min(count, 3));
        }

        [Fact]
        public async Task SaveFirmwareVersionSendsTheWholePackageOfAStreamReadInPieces()
        {
            var sent = new SentMessages();
            var package = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
            var version = new CalreTec.FirmwareUpgrader.Types.Firmware.FirmwareVersionDesignated { Version = new System.Version(1, 2, 3, 4), ProductName = "Model" };
            await Assert.ThrowsAsync<InvalidOperationException>(() => NewModel(sent).SaveFirmwareVersion(version,
                new CalreTec.IO.WCF.RemoteStream("firmware.bin", package.Length, new TrickleStream(package))));

            var message = Assert.Single(sent);
            Assert.Equal(ServiceNs + "FirmwareUpdater/SaveFirmwareVersion", message.Headers.Action);
            var body = message.GetReaderAtBodyContents();
            // Enters the operation wrapper; Skip then passes over the Version element, leaving the
            // reader on Package.
            body.ReadStartElement();
            body.Skip(); // Version
            var sentPackage = (RemoteStream)new DataContractSerializer(typeof(RemoteStream), "Package", body.NamespaceURI).ReadObject(body);
            // Only the first _length bytes of the buffer are filled, so the range cuts the copy to
            // those before comparing it with all ten bytes sent.
            Assert.Equal(package, sentPackage.Stream._buffer[..sentPackage.Stream._length]);
        }

        [Fact]
        public void PackageEndReadRefusesZeroDownloadIdentifierBeforeAnyCall()
        {
            var sent = new SentMessages();
            // Assert.Throws is synchronous here, so the zero identifier must be refused on the
            // call itself, with nothing captured.
            Assert.Throws<ArgumentException>(() => NewModel(sent).FirmwareVersionPackageEndRead(Device(), 0));
            Assert.Empty(sent);
        }
    }
}
