/*
 * Programs devices from a configuration file path. It reports each item's progress as a key paired
 * with a text and a number, and reports total progress as an int.
 */
using CalreTec.FirmwareUpgrader.Types;
using CalreTec.Threading;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CalreTec.FirmwareUpgrader.Manager
{
    public interface ICfuProgrammer : IDisposable
    {
        int DeviceCount { get; }

        Task Initialize();
        Task<ProgramResult> ProgramAsync(string configurationFile, ICProgress<System.Collections.Generic.KeyValuePair<string, System.Tuple<string, int>>> itemProgress, ICProgress<int> totalProgress, CancellationToken token);
    }
}
