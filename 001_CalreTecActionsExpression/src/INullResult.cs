namespace CalreTec.Actions.Expression
{
    /// <summary>
    /// Provides the null result encapsulated from the parser
    /// </summary>
    public interface INullResult<out T>
    {
        /// <summary>
        /// This value is handed to the parser. NoSetterConditionalNullResult returns true.
        /// </summary>
        T Get();
    }
}
