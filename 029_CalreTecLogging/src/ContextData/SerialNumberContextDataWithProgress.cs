/*
 * Serial-number context data with a progress value rounded to two decimals. The constructor takes
 * no progress, so Progress stays 0 until it is set. Clone returns a copy typed as this class.
 */
using AutoMapper;
using System;

namespace CalreTec.Logging.ContextData
{
    public class SerialNumberContextDataWithProgress : SerialNumberContextData
    {
        private double _progress;
        public double Progress
        {
            get { return _progress; }
            set
            {
                // Rounds to two decimal places, so 12.345678 becomes 12.35.
                _progress = Math.Round(value, 2);
            }
        }

        public SerialNumberContextDataWithProgress(string serialNumber, object request, object response = null, object status = null, Error errorInfo = null, object info = null) : base(serialNumber, request, response, status, errorInfo, info)
        {
        }

        public new SerialNumberContextDataWithProgress Clone()
        {
            var config = new MapperConfiguration(cfg => cfg.CreateMap<SerialNumberContextDataWithProgress, SerialNumberContextDataWithProgress>());
            var mapper = config.CreateMapper();
            return mapper.Map<SerialNumberContextDataWithProgress>(this);
        }
    }
}
