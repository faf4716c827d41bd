using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace CalreTec.WPF.Shell
{
    /// <summary>
    /// An application that takes over the command lines of its later launches.
    /// </summary>
    public interface ISingleInstanceApp
    {
        bool SignalExternalCommandLineArgs(IList<string> args);
    }

    /// <summary>
    /// Lets one instance of the application run per user: a named mutex marks the first instance,
    /// and later launches send their command line to it over a named pipe and quit.
    /// </summary>
    public static class SingleInstance<TApplication> where TApplication : Application, ISingleInstanceApp
    {
        private static Mutex _singleInstanceMutex;
        private static CancellationTokenSource _listening;

        /// <summary>
        /// Returns true in the first instance, which then listens for later launches; a later
        /// launch hands its arguments (the executable first) to the first instance and gets false.
        /// </summary>
        public static bool InitializeAsFirstInstance(string uniqueName)
        {
            var channelName = uniqueName + Environment.UserName;
            _singleInstanceMutex = new Mutex(true, channelName, out var firstInstance);
            if (firstInstance)
            {
                _listening = new CancellationTokenSource();
                Task.Run(() => ListenAsync(channelName, _listening.Token));
            }
            else
            {
                SignalFirstInstance(channelName, Environment.GetCommandLineArgs());
            }
            return firstInstance;
        }

        public static void Cleanup()
        {
            _listening?.Cancel();
            if (_singleInstanceMutex == null) return;
            _singleInstanceMutex.Close();
            _singleInstanceMutex = null;
        }

        private static async Task ListenAsync(string channelName, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                using (var server = new NamedPipeServerStream(channelName, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
                {
                    try
                    {
                        await server.WaitForConnectionAsync(token);
                    }
                    catch (OperationCanceledException)
                    {
                        return;
                    }
                    var args = (await new StreamReader(server).ReadToEndAsync()).Split('\n');
                    // The window is only touched on the UI thread.
                    Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
                        ((TApplication)Application.Current).SignalExternalCommandLineArgs(args)));
                }
            }
        }

        private static void SignalFirstInstance(string channelName, IList<string> args)
        {
            using (var client = new NamedPipeClientStream(".", channelName, PipeDirection.Out))
            {
                client.Connect(5000);
                using (var writer = new StreamWriter(client))
                    writer.Write(string.Join("\n", args));
            }
        }
    }
}
