/*
 * Context data tagged with a serial number, whose request is optional here. ChangeContextData
 * copies through Clone, which is virtual, so a subclass that overrides Clone gets back its own
 * type.
 */
using AutoMapper;

namespace CalreTec.Logging.ContextData
{
    public class SerialNumberContextData : ContextData
    {
        public string SerialNumber { get; set; }

        public SerialNumberContextData(string serialNumber, object request = null, object response = null, object status = null, Error errorInfo = null, object info = null) : base(request, response, status, errorInfo, info)
        {
            SerialNumber = serialNumber;
        }

        public virtual SerialNumberContextData ChangeContextData(object response = null, object status = null, Error errorInfo = null, object info = null)
        {
            // Dispatches to the runtime type's Clone override, so fields left unchanged, including
            // subclass ones, come from the mapped copy.
            SerialNumberContextData res = Clone();
            if (response != null) res.Response = response;
            if (status != null) res.Status = status;
            if (errorInfo != null) res.ErrorInfo = errorInfo;
            if (info != null) res.Info = info;

            return res;
        }

        /// <summary>
        /// `new` hides the base Clone, while `virtual` opens a slot that derived classes can
        /// override.
        /// </summary>
        public new virtual SerialNumberContextData Clone()
        {
            var config = new MapperConfiguration(cfg => cfg.CreateMap<SerialNumberContextData, SerialNumberContextData>());
            var mapper = config.CreateMapper();
            return mapper.Map<SerialNumberContextData>(this);
        }
    }
}
