/*
 * Provides registrable classes together with an expiration date, both read-only.
 */
using CalreTec.DeviceDetector.RegistrationAPIs;
using System;
using System.Collections.Generic;

namespace CalreTec.FirmwareUpgrader.Types
{
    public interface IMonitoringClassesFromLicense
    {
        IEnumerable<IRegistable> Classes { get; }
        DateTime ExpirationDate { get; }
    }
}
