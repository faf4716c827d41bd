/*
 * Holds the values that scripts see as globals for device and package conditions; Initialize
 * copies them from the injected objects under the keys DeviceInformation, PackageVersion and
 * CommunicationType.
 */
using System;
using System.Collections.Generic;
using CalreTec.Platforms;
using CalreTec.Platforms.Device;

namespace CalreTec.Actions.Expression.Globals
{
    public sealed class DevicePackageParserGlobals : IExpressionParserGlobals
    {
        /// <summary>
        /// Both DeviceInformation fields start as new instances, so they are not null before
        /// Initialize runs.
        /// </summary>
        public IDeviceInformation DeviceInformation = new DeviceInformation();
        public CommunicationTypes CommunicationType;
        public IDeviceInformation PackageVersion = new DeviceInformation();

        public void Initialize(IDictionary<string, IInjectedObject> injectedObjects)
        {
            // Keys are checked in order and the first missing one throws, after any earlier fields
            // have already been assigned; a stored object of the wrong type makes its cast throw.
            if (!injectedObjects.ContainsKey("DeviceInformation"))
                throw new ArgumentException("Device Information key is missing", "InjectedObjects");

            DeviceInformation = (IDeviceInformation)injectedObjects["DeviceInformation"].Get();


            if (!injectedObjects.ContainsKey("PackageVersion"))
                throw new ArgumentException("Package Version key is missing", "InjectedObjects");

            PackageVersion = (IDeviceInformation)injectedObjects["PackageVersion"].Get();


            if (!injectedObjects.ContainsKey("CommunicationType"))
                throw new ArgumentException("Communication Types key is missing", "InjectedObjects");

            CommunicationType = (CommunicationTypes)injectedObjects["CommunicationType"].Get();
        }
    }
}
