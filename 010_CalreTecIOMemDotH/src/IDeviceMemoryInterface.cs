/*
 * Contract for asynchronous access to a device's memory, which is also cloneable. The Memcmp and
 * Memcpy overloads differ in whether each side is a host byte array with an offset or a device
 * address tagged with a MemoryType. One Memcpy overload returns a new array instead of filling
 * one. Every transfer takes a size, an IProgress<int> and a CancellationToken.
 */
using CalreTec.IO.Ports.SP.CommonStructs;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CalreTec.IO.MemDotH
{
    public interface IDeviceMemoryInterface : ICloneable
    {
        bool InProcess { get; }
        void Dispose();
        Task Initialize();
        void SetSerialNumber(string serialNumber);
        Task<bool> Memcmp(byte[] destBuffer, uint destOffset, uint srcAddress, MemoryType srcMemoryType, uint size, IProgress<int> progress, CancellationToken token);
        Task<bool> Memcmp(uint address1, MemoryType address1MemoryType, uint address2, MemoryType address2MemoryType, uint size, IProgress<int> progress, CancellationToken token);
        Task Memcpy(byte[] destBuffer, uint destOffset, uint srcAddress, MemoryType srcMemoryType, uint size, IProgress<int> progress, CancellationToken token);
        Task Memcpy(uint destAddress, MemoryType destMemoryType, byte[] srcBuffer, uint srcOffset, uint size, IProgress<int> progress, CancellationToken token);
        Task<byte[]> Memcpy(uint srcAddress, MemoryType srcMemoryType, uint size, IProgress<int> progress, CancellationToken token);
        Task Memcpy(uint destAddress, MemoryType destMemoryType, uint srcAddress, MemoryType srcMemoryType, uint size, IProgress<int> progress, CancellationToken token);
    }
}
