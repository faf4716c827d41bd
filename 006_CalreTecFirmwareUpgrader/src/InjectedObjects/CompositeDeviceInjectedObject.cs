/*
 * Wraps a CompositeDevice for action injection. Get returns the device itself, and Clone wraps a
 * clone of the device instead of sharing it.
 */
using System;
using CalreTec.Actions;
using CalreTec.FirmwareUpgrader.Devices.Composite;

namespace CalreTec.FirmwareUpgrader.InjectedObjects
{
	public class CompositeDeviceInjectedObject : IInjectedObject
	{
		private readonly CompositeDevice _compositeDevice;

		public CompositeDeviceInjectedObject(CompositeDevice compositeDevice)
		{
			_compositeDevice = compositeDevice;
		}

        public object Get()
		{
			return _compositeDevice;
		}

        public object Get(string token)
		{
			throw new NotImplementedException();
		}

		public object Clone()
        {
            // The clone result is cast back to CompositeDevice, so its Clone must return that
            // type.
            return new CompositeDeviceInjectedObject((CompositeDevice)_compositeDevice.Clone());
        }
    }
}
