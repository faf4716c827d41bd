using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.IO.MemDotH;
using CalreTec.IO.Ports;
using CalreTec.IO.Ports.SP.CommonStructs;
using CalreTec.IO.ST.Types;

namespace CalreTec.IO.ST
{
    /// <summary>
    /// A DFU device: its memories, mapped into sectors on Open, are read and written by address.
    /// </summary>
    public interface IDFUDevice : IPort
    {
        ReadOnlyDictionary<MemoryType, Tuple<int, IReadOnlyList<MappingSector>>> Sectors { get; }
        ReadOnlyDictionary<MemoryType, MemoryProperties> SupportedMemories { get; }
        Task WriteAsync(MemoryType memType, int address, byte[] buffer, int offset, int size, IProgress<int> progress, CancellationToken token);
        Task ReadAsync(MemoryType memType, int address, byte[] buffer, int offset, int size, IProgress<int> progress, CancellationToken token);
        Task JumpAndDetach(int address);
    }
}
