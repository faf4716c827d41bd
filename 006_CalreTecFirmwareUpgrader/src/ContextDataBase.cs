namespace CalreTec.FirmwareUpgrader
{
    /// <summary>
    /// A single value logged as the request of a context, such as the serial number of the device
    /// concerned.
    /// </summary>
    public class ContextDataBase<T>
    {
        public T Value { get; }

        public ContextDataBase(T value)
        {
            Value = value;
        }
    }
}
