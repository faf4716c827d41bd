// Stand-in for the Azure blob store that serves firmware packages: Azurite (npm package azurite@3.37.0),
// listening on 127.0.0.1:10000 with the emulator's own development account. Starts it when it is not
// already running (as .ci/run starts it), from AZURITE_DIR or <temp>/meldedex-azurite, with its data
// folder under that directory.
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace FirmwareUpdateService
{
    public static class Azurite
    {
        public const string ConnectionString = "UseDevelopmentStorage=true";

        public static string Folder => Environment.GetEnvironmentVariable("AZURITE_DIR") ?? Path.Combine(Path.GetTempPath(), "meldedex-azurite");

        /// <summary>Returns the Azurite process it started, or null when one was already listening.</summary>
        public static Process EnsureRunning()
        {
            if (IsListening())
                return null;
            var program = Path.Combine(Folder, "node_modules", ".bin", "azurite-blob");
            if (!File.Exists(program))
                throw new InvalidOperationException($"Azurite is not running on 127.0.0.1:10000 and not installed in {Folder}: run 'npm install --prefix {Folder} azurite@3.37.0' (bash .ci/run does).");
            Directory.CreateDirectory(Path.Combine(Folder, "data"));
            var process = Process.Start(new ProcessStartInfo(program, $"--blobHost 127.0.0.1 --blobPort 10000 --location \"{Path.Combine(Folder, "data")}\" --skipApiVersionCheck --loose --silent") { UseShellExecute = false });
            for (var i = 0; i < 100 && !IsListening(); i++)
                Thread.Sleep(200);
            if (!IsListening())
                throw new InvalidOperationException("Azurite did not start listening on 127.0.0.1:10000.");
            return process;
        }

        private static bool IsListening()
        {
            try
            {
                using (new TcpClient("127.0.0.1", 10000))
                    return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
