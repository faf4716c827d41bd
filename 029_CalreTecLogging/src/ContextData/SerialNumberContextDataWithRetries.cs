/*
 * Serial-number context data that also carries call counters and a delay. Its Clone overrides the
 * base's virtual Clone, so the base ChangeContextData returns an instance of this class. That is
 * why the casts in both ChangeContextData methods succeed.
 */
using AutoMapper;

namespace CalreTec.Logging.ContextData
{
    public class SerialNumberContextDataWithRetries : SerialNumberContextData
    {
        public int Calls { get; set; } // Number of calls
        public int Total { get; set; } // number of calls for try again after fail
        public int Delay { get; set; }  // time( ms) between requests

        /// <summary>
        /// This overload does not set Delay, so it stays 0.
        /// </summary>
        public SerialNumberContextDataWithRetries(string serialNumber, object request, int calls, int total, object response = null, object status = null, Error errorInfo = null, object info = null) : base(serialNumber, request, response, status, errorInfo, info)
        {
            Calls = calls;
            Total = total;
        }

        public SerialNumberContextDataWithRetries(string serialNumber, object request, int calls, int total, int delay, object response = null, object status = null, Error errorInfo = null, object info = null) : base(serialNumber, request, response, status, errorInfo, info)
        {
            Calls = calls;
            Total = total;
            Delay = delay;
        }

        public new SerialNumberContextDataWithRetries ChangeContextData(object response = null, object status = null, Error errorInfo = null, object info = null)
        {
            return (SerialNumberContextDataWithRetries)base.ChangeContextData(response, status, errorInfo, info);
        }

        /// <summary>
        /// Calls is always overwritten, even with 0. The other arguments apply only when they are
        /// not null.
        /// </summary>
        public SerialNumberContextDataWithRetries ChangeContextData(int calls, object response = null, object status = null, Error errorInfo = null, object info = null)
        {
            var res = (SerialNumberContextDataWithRetries)base.ChangeContextData(response, status, errorInfo, info);
            res.Calls = calls;
            return res;
        }

        /// <summary>
        /// The return type must stay SerialNumberContextData to match the overridden signature,
        /// although the object built is this class.
        /// </summary>
        public override SerialNumberContextData Clone()
        {
            var config = new MapperConfiguration(cfg => cfg.CreateMap<SerialNumberContextDataWithRetries, SerialNumberContextDataWithRetries>());
            var mapper = config.CreateMapper();
            return mapper.Map<SerialNumberContextDataWithRetries>(this);
        }
    }
}
