/*
 * Carries an outcome flag, a summary text and exceptions keyed by string; LastError starts empty,
 * so callers can add to it directly.
 */
namespace CalreTec.FirmwareUpgrader.Types
{
    using System;
    using System.Collections.Generic;

    public class ProgramResult
    {
        public bool Result { get; set; }
        public string Summary { get; set; }
        public IDictionary<string, Exception> LastError { get; set; }
        public ProgramResult()
        {
            LastError = new Dictionary<string, Exception>();
        }
    }
}
