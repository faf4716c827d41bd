using System;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.Serialization;

namespace CalreTec.IO.Ports
{
    public delegate void PortErrorEventHandler(object sender, Exception e);

    public delegate void OperationCanceledEventHandler(object sender);

    /// <summary>
    /// A byte stream to a device: USB, DFU or BLE.
    /// </summary>
    public interface IPort : IDisposable
    {
        bool IsOpen { get; }
        string DevicePath { get; }
        string SerialNumber { get; }
        int ReadTimeout { get; set; }
        int WriteTimeout { get; set; }
        void SetSerialNumber(string serialNumber);
        Task Open();
        Task Close();
        int Read(byte[] buffer, int offset, int size);
        int Read(byte[] buffer, int offset, int size, CancellationToken token);
        int Write(byte[] buffer, int offset, int size);
        int Write(byte[] buffer, int offset, int size, CancellationToken token);
    }

    /// <summary>
    /// A port that tells when its device went away.
    /// </summary>
    public interface IBlePort : IPort
    {
        event BLE.DeviceDisconnectedEventHandler DeviceDisconnected;
    }

    /// <summary>
    /// Messages over an IPort: requests are written with a token, replies are handed to the
    /// callbacks registered for their type and token (-1 takes any token).
    /// </summary>
    public interface ISPPort : IDisposable
    {
        event PortErrorEventHandler Error;
        event OperationCanceledEventHandler OperationCanceled;
        IPort Port { get; }
        ISerializable Serializer { get; }
        bool IsOpen { get; }
        string SerialNumber { get; }
        void SetSerialNumber(string serialNumber);
        Task Open();
        Task Close();
        Task WriteAsync(object message);
        Task WriteAsync(object message, int token);
        void Register(object owner, Type messageType, Action<object> callback, bool permanent);
        void Register(object owner, Type messageType, Action<object> callback, int token, bool permanent);
        void Unregister(object owner);
        void Unregister(object owner, Type messageType);
        void Unregister(object owner, Type messageType, int token);
    }
}
