namespace calretec.datadictionary
{
    /// <summary>
    /// Interface definition used to abstract all the Data Dictionary structures
    /// </summary>
    public interface IDataDictionary<T>
    {
        /// <summary>
        /// Access the dynamic Data Dictionary structure stored
        /// in each class using the former method
        /// </summary>
        T DataDictionary { get; set; }
    }
}
