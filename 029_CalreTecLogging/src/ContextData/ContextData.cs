/*
 * Holds one operation's request together with its response, status, error and extra info, and
 * produces altered copies rather than changing a shared instance. ChangeContextData calls the
 * virtual Clone, then overwrites only the arguments that are not null.
 */
using AutoMapper;

namespace CalreTec.Logging.ContextData
{
    public class ContextData
    {
        // Request can't be changed
        public object Request { get; }
        public object Response { get; set; }
        public object Status { get; set; }
        public Error ErrorInfo { get; set; }  // Info about Error. If ErrorInfo is not null then ContextData is Error context data
        public object Info { get; set; }  // Other info

        public ContextData(object request, object response = null, object status = null, Error errorInfo = null, object info = null)
        {
            Request = request;
            
            Response = response;
            Status = status;
            ErrorInfo = errorInfo;
            Info = info;
        }

        /// <summary>
        /// Null means "keep the copied value", so this cannot reset a field to null. The instance
        /// it is called on is left unchanged.
        /// </summary>
        public virtual ContextData ChangeContextData(object response = null, object status = null, Error errorInfo = null, object info = null)
        {
            ContextData res = Clone();
            if (response != null) res.Response = response;
            if (status != null) res.Status = status;
            if (errorInfo != null) res.ErrorInfo = errorInfo;
            if (info != null) res.Info = info;

            return res;
        }
        public virtual ContextData Clone()
        {
            // A new AutoMapper configuration that maps the type onto itself is built on every
            // call.
            var config = new MapperConfiguration(cfg => cfg.CreateMap<ContextData, ContextData>());
            var mapper = config.CreateMapper();
            return mapper.Map<ContextData>(this);
        }
    }
}
