/*
 * Exposes a device memory interface for action injection. Get hands out the stored instance, and
 * Clone makes a wrapper around a clone of it.
 */
using System;
using CalreTec.Actions;
using CalreTec.IO.MemDotH;

namespace CalreTec.FirmwareUpgrader.InjectedObjects
{
    public class MemDothInjectedObject : IInjectedObject
    {
        private readonly IDeviceMemoryInterface _memDoth;

        public MemDothInjectedObject(IDeviceMemoryInterface memDotH)
        {
            _memDoth = memDotH;
        }

        public object Get()
        {
            return _memDoth;
        }

        public object Get(string token)
        {
            throw new NotImplementedException();
        }

        public object Clone()
        {
            // The interface is cast to ICloneable, so an implementation that is not cloneable
            // makes Clone throw InvalidCastException.
            return new MemDothInjectedObject((IDeviceMemoryInterface)((ICloneable)_memDoth).Clone());
        }
    }
}
