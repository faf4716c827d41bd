/*
 * Serializable record of a pass/fail Result with station, serial number and text fields. The
 * Symptom and Remark setters cap text at 255 characters and ignore null, and the full constructor
 * goes through those setters too.
 */
using System;

namespace MeldeDex.Types
{
    [Serializable]
    public class EvlatixResult
    {
        public string StationCode { get; set; }
        public string SerialNumber { get; set; }
        public string Pc { get; set; }
        public bool Result { get; set; }

        private string _symptom;

        public string Symptom
        {
            get => _symptom;
            set
            {
                // A string of 256 or more characters keeps its first 255, so 300 characters become
                // 255 while 255 stay as they are; null leaves the old value.
                if (value != null)
                    _symptom = value.Length >= 256 ? value.Substring(0, 255) : value;
            }
        }

        private string _remark;
        public string Remark {
            get => _remark;
            set { if (value != null) _remark = value.Length >= 256 ? value.Substring(0, 255) : value; } }
        public string Length { get; set; }

        public EvlatixResult() { }

        public EvlatixResult(string stationCode, string serialNumber, string pc, bool result, string symptom, string remark, string length)
        {
            StationCode = stationCode;
            SerialNumber = serialNumber;
            Pc = pc;
            Result = result;
            Symptom = symptom;
            Remark = remark;
            Length = length;
        }
    }
}
