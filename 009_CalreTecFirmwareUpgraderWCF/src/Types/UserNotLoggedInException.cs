/*
 * Defines a serializable exception type that can carry a message and an inner exception, and can
 * be rebuilt from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace CalreTec.FirmwareUpgrader.WCF.Types
{
    [Serializable]
    public class UserNotLoggedInException : Exception
    {
        public UserNotLoggedInException()
        { }
        public UserNotLoggedInException(string message) : base(message)
        { }
        public UserNotLoggedInException(string message, Exception inner) : base(message, inner)
        { }
        /// <summary>
        /// Base Exception restores its state from SerializationInfo through this constructor, which
        /// the Serializable attribute relies on during deserialization.
        /// </summary>
        protected UserNotLoggedInException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }
    }
}
