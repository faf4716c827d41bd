using CalreTec.Validation;

namespace calretec.datadictionary
{
    /// <summary>
    /// Interface definition used to abstract all the Data Dictionary structures
    /// </summary>
    public interface IDataDictionary : IValidator
    {
        /// <summary>
        /// Untyped holder for the version-specific structure; callers must cast to the type
        /// matching its version.
        /// </summary>
        object DataDictionary { get; set;}
    }
}
