// Starts the stand-in firmware-update service by hand (see the README): Azurite when it is not running,
// then the FirmwareUpdater contract on http://127.0.0.1:<port>/IFirmwareUpdater.svc (port 8731 unless
// given). Each further group of five arguments publishes a firmware version:
// <product name> <firmware id> <version> <package .zip> <configuration file>.
using System;
using System.IO;
using System.Threading;
using CalreTec.FirmwareUpgrader.WCF.IFirmwareUpdater;

namespace FirmwareUpdateService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var azurite = Azurite.EnsureRunning();
            var service = new FirmwareUpdaterService(Azurite.ConnectionString);
            for (var i = 1; i + 4 < args.Length; i += 5)
                service.AddFirmwareVersion(args[i], int.Parse(args[i + 1]), System.Version.Parse(args[i + 2]), File.ReadAllText(args[i + 4]), File.ReadAllBytes(args[i + 3]));
            using (var host = new SoapHost(typeof(FirmwareUpdater), service, new Uri($"http://127.0.0.1:{(args.Length > 0 ? args[0] : "8731")}/IFirmwareUpdater.svc")))
            {
                Console.WriteLine($"Serving {host.Address} (blob store {Azurite.ConnectionString}); Ctrl+C stops.");
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                stop.Wait();
            }
            azurite?.Kill(true);
        }
    }
}
