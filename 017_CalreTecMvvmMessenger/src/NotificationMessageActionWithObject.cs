using System;
using GalaSoft.MvvmLight.Messaging;

namespace CalreTec.Mvvm.Messenger
{
    /// <summary>
    ///  derive from NotificationMessageAction that also contains an "any object"
    /// </summary>
    public class NotificationMessageActionWithObject<TCallbackParameter> : NotificationMessageAction<TCallbackParameter>
    {
        /// <summary>
        /// The source payload
        /// </summary>
        public object Message { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationMessageActionWithObject{TCallbackParameter}" /> class.
        /// </summary>
        /// <param name="notification">The notification.</param>
        /// <param name="obj">The payload object.</param>
        /// <param name="callback">The callback.</param>
        public NotificationMessageActionWithObject(string notification, object obj, Action<TCallbackParameter> callback)
            : this(null, null, notification, obj, callback)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationMessageActionWithObject{TCallbackParameter}" /> class.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="notification">The notification.</param>
        /// <param name="message">The payload object.</param>
        /// <param name="callback">The callback.</param>
        public NotificationMessageActionWithObject(object sender, string notification, object message, Action<TCallbackParameter> callback)
            : this(sender, null, notification, message, callback)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationMessageActionWithObject{TCallbackParameter}" /> class.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="target">The target.</param>
        /// <param name="notification">The notification.</param>
        /// <param name="message">The payload object.</param>
        /// <param name="callback">The callback.</param>
        public NotificationMessageActionWithObject(object sender, object target, string notification, object message, Action<TCallbackParameter> callback)
            : base(sender, target, notification, callback)
        {
            // Every shorter constructor chains here, so this is the only place the payload is
            // stored. Message has no setter, so it is fixed for the message's lifetime. A null
            // payload is stored as given. Only Sender, Target, Notification and the callback go to
            // the MVVM Light base; the payload stays on this subclass, so a recipient must be
            // registered for this derived type, not the base, to read it.
            Message = message;
        }
    }
}
