/*
 * Drives the sign-in and firmware-updater view models against the firmware service held by the
 * class fixture. Each test gets a signed-in model and its registration form from
 * FirmwareServiceTests.SignedInModel. It then signs in through the SignIn helper or asks the
 * updater about a device. A null LoginErrors counts as a successful sign-in. xUnit shares one
 * fixture across the class, so passwords and firmware versions added in one test stay in the
 * service for the others.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CalreTec.Extensions;
using CalreTec.Platforms.Device;
using CalreTec.FirmwareUpgrader.WCF.IUpdater;
using CalreTec.Types.Application;
using CalreTec.WPF.Localization;
using MeldeDex;
using MeldeDex.Types;
using MeldeDex.ViewModel;
using Xunit;

namespace CalreTec.Tests
{
    /// <summary>The sign-in dialog's view model and the firmware check, against the stand-in service.</summary>
    public class SignInAndFirmwareCheckTests : IClassFixture<FirmwareServiceFixture>
    {
        /// <summary>
        /// Injected by xUnit through IClassFixture, so every test here talks to the same service
        /// instance.
        /// </summary>
        private readonly FirmwareServiceFixture _server;

        public SignInAndFirmwareCheckTests(FirmwareServiceFixture server)
        {
            _server = server;
            // As App.Main does, so that the dialog's error texts resolve.
            WpfLocExtHelper.AddAssembly(typeof(CalreTec.Dictionary.Resources.Strings).Assembly);
        }

        // What SignInView does: the typed user name, and the password encrypted as it is typed.
        private static SignInViewModel SignIn(IUpdaterModel model, string userName, string password)
        {
            var viewModel = new SignInViewModel(model, null) { Email = userName, Password = Helper.EncryptPassword(password.ConvertToSecureString()) };
            // The assertions read LoginErrors and SignIns straight after Execute returns, so they
            // depend on the command having finished by then.
            viewModel.SignIn.Execute(null);
            return viewModel;
        }

        [Fact]
        public async Task SignIn_AcceptsTheRightPassword_AndRefusesAWrongOne()
        {
            var (model, form) = await new FirmwareServiceTests(_server).SignedInModel();

            // Relies on "secret-1" being the password SignedInModel registered for this form.
            var signedIn = SignIn(model, form.Username, "secret-1");

            Assert.Null(signedIn.LoginErrors);
            Assert.Equal(form.Username, signedIn.SignIns.Single().UserName);
            Assert.NotNull(SignIn(model, form.Username, "secret-2").LoginErrors);

            // Passwords that differ only in a non-ASCII character stay apart.
            form.Password = Helper.EncryptPassword("geheim-ä".ConvertToSecureString());
            // Stores the new password with the service, so the sign-ins below are checked against
            // it.
            await model.UpdateUserDetails(form);
            Assert.Null(SignIn(model, form.Username, "geheim-ä").LoginErrors);
            Assert.NotNull(SignIn(model, form.Username, "geheim-ö").LoginErrors);
        }

        [Fact]
        public async Task ForgetPassword_TheMailedPasswordSignsIn()
        {
            var (model, form) = await new FirmwareServiceTests(_server).SignedInModel();

            await model.ForgetPassword(form.Email);

            // The service records each password it mails, keyed by email address.
            Assert.Null(SignIn(model, form.Username, _server.Service.MailedPasswords[form.Email]).LoginErrors);
        }

        [Fact]
        public async Task AssignDeviceInfo_OffersAnUpToDateDeviceNoUpdate()
        {
            var (model, _) = await new FirmwareServiceTests(_server).SignedInModel();
            _server.Service.AddFirmwareVersion("AiO", 0x7004, new Version(4, 2, 0, 0), "{}", new byte[] { 4 });
            var viewModel = new FirmwareUpdaterViewModel(model, new FirmwarePackageLocation("Firmware"), new ApplicationInformation("MeldeDex", "1"), null);

            // The serial is the first 15 of a Guid's 32 hex digits, so each run presents a fresh
            // device.
            await viewModel.AssignDeviceInfoAsync(new DeviceInformation { SerialNumber = Guid.NewGuid().ToString("N").Substring(0, 15), ModelDisplayName = "AiO", FirmwareDisplayName = "AiO Standard", FirmwareId = 0x7004, FirmwareVersion = "4.2.0.0" });

            Assert.False(viewModel.IsUpdateAvailable);
        }
    }
}
