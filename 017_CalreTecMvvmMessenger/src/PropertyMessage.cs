using GalaSoft.MvvmLight.Messaging;

namespace CalreTec.Mvvm.Messenger
{
    /// <summary>
    /// Property Changed Message
    /// </summary>
    /// <seealso cref="GalaSoft.MvvmLight.Messaging.MessageBase" />
    public class PropertyMessage : MessageBase
    {
        /// <summary>
        ///  The property name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        ///  The new value
        /// </summary>
        public object Value { get; set; }

         /// <summary>
         /// Initializes a new instance of the <see cref="PropertyMessage"/> class.
         /// </summary>
         /// <param name="name">The property name.</param>
         /// <param name="value">The value.</param>
        public PropertyMessage(string name, object value)
            : this(null, null, name, value) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyMessage"/> class.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="name">The property name.</param>
        /// <param name="value">The value.</param>
        public PropertyMessage(object sender, string name, object value)
            : this(sender, null, name, value) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyMessage"/> class.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="target">The target.</param>
        /// <param name="name">The property name.</param>
        /// <param name="value">The value.</param>
        public PropertyMessage(object sender, object target, string name, object value)
        {
            // Sender and Target are set directly rather than through a base constructor. The
            // shorter constructors pass null for them, so a message built with just a name and
            // value has neither. Every overload ends here.
            Sender = sender;
            Target = target;
            // Name and Value keep public setters, so a recipient can change them after sending and
            // any later recipient of the same instance sees the change. Nothing checks the name,
            // so null or empty is kept as given.
            Name = name;
            Value = value;
        }
    }
}
