/*
 * Wraps a CommunicationTypes value as an IInjectedObject: Get returns it boxed, the token overload
 * throws NotSupportedException, and Clone builds a new wrapper holding the same value.
 */
using System;
using CalreTec.Platforms;

namespace CalreTec.Actions.InjectedObjects
{
    /// <summary>
    /// Hands the way the device is connected to actions and conditions.
    /// </summary>
    public class CommTypeInjectedObject : IInjectedObject
    {
        private readonly CommunicationTypes _communicationType;

        public CommTypeInjectedObject(CommunicationTypes communicationType)
        {
            _communicationType = communicationType;
        }

        public object Get()
        {
            return _communicationType;
        }

        public object Get(string token)
        {
            // This object has no token lookup, so callers must use the parameterless Get.
            throw new NotSupportedException();
        }

        public object Clone()
        {
            return new CommTypeInjectedObject(_communicationType);
        }
    }
}
