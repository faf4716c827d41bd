/*
 * Adds a read-only overload index to the serial-number context data with progress; every other
 * value goes straight to the base constructor.
 */
using AutoMapper;
using CalreTec.Extensions;
using CalreTec.Logging.ContextData;

namespace CalreTec.IO.MemDotH
{
    /// <summary>
    /// Serial communication context data, with progress, serial number and overload index data
    /// </summary>
    /// <seealso cref="CalreTec.Logging.ContextData.ContextData" />
    /// <seealso cref="CalreTec.Logging.ContextData.IProgressContextData" />
    /// <seealso cref="CalreTec.Logging.ContextData.SerialNumberContextDataWithProgress" />
    /// <seealso cref="CalreTec.Logging.ContextData.SerialNumberContextData" />
    public class SerialNumberContextDataWithOverload : SerialNumberContextDataWithProgress
    {
        /// <summary>
        /// Get-only, so it can be set only in the constructor.
        /// </summary>
        public int OverloadIndex { get; }

        public SerialNumberContextDataWithOverload(string serialNumber, int overloadIndex, object request, object response = null, object status = null, Error errorInfo = null, object info = null) 
            : base(serialNumber, request, response, status, errorInfo, info) 
        {
            OverloadIndex = overloadIndex;
        }

        /// <summary>
        /// Maps this instance onto a new SerialNumberContextDataWithOverload with a fresh
        /// AutoMapper configuration; the declared return type is the base class, so callers need a
        /// cast to read OverloadIndex.
        /// </summary>
        public virtual SerialNumberContextDataWithProgress Clone()
        {
            var configuration = new MapperConfiguration(cfg => cfg.CreateMap<SerialNumberContextDataWithOverload, SerialNumberContextDataWithOverload>());
            var mapper = configuration.CreateMapper();
            return mapper.Map<SerialNumberContextDataWithOverload>(this);
        }
    }
}
