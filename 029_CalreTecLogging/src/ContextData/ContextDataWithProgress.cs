/*
 * Adds a progress figure, kept to two decimals, to the context data, with copy and change methods
 * typed for this class. Its ChangeContextData clones through its own Clone and keeps the base rule
 * that null means "keep", extended to progress.
 */
using AutoMapper;
using CalreTec.Logging.ContextData;
using System;

namespace CalreTec.Logging.ContextData
{
    public class ContextDataWithProgress : ContextData
    {
        private double _progress;

        public double Progress 
        {
            get { return _progress; }
            set
            {
                // Every assignment is rounded, so 0.4567 is stored as 0.46.
                _progress = Math.Round(value, 2);
            }
        }

        public ContextDataWithProgress(object request, object response = null, object status = null, Error errorInfo = null, object info = null, double? progress = null) : base(request, response, status, errorInfo, info)
        {
            // A null progress leaves the field at 0.
            if (progress != null) Progress = (double)progress;
        }

        public new ContextDataWithProgress Clone()
        {
            var config = new MapperConfiguration(cfg => cfg.CreateMap<ContextDataWithProgress, ContextDataWithProgress>());
            var mapper = config.CreateMapper();
            return mapper.Map<ContextDataWithProgress>(this);
        }

        /// <summary>
        /// Progress passes through the setter here, so it is rounded too. The other arguments
        /// overwrite the copy only when they are not null.
        /// </summary>
        public virtual ContextDataWithProgress ChangeContextData(object response = null, object status = null, Error errorInfo = null, object info = null, double? progress = null)
        {
            ContextDataWithProgress res = Clone();

            if (response != null) res.Response = response;
            if (status != null) res.Status = status;
            if (errorInfo != null) res.ErrorInfo = errorInfo;
            if (info != null) res.Info = info;
            if (progress != null) res.Progress = (double)progress;

            return res;
        }
    }
}
