/*
 * Process-wide table, keyed by channel type, that records which communication channels are
 * supported; a detector's constructor fills in its channel's entry.
 */
using System.Collections.Generic;

namespace CalreTec.DeviceDetector.Helper
{
    public static class CommTypeHelper
    {
        public enum CommType { USB, BLE }

        public static Dictionary<CommType, CommAttributs> GetSupportedCommTypes { get; set; }

        static CommTypeHelper()
        {
            GetSupportedCommTypes = new Dictionary<CommType, CommAttributs>();
        }
    }
}
