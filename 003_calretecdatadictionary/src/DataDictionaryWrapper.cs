/*
 * Pairs a record of type T with the validator given at construction, and Validate hands the
 * current record to that validator. The record can be set directly, through the untyped
 * IDataDictionary view, or by the second constructor, and each of these casts it to T.
 */
using System.ComponentModel.DataAnnotations;
using CalreTec.Validation;

namespace calretec.datadictionary
{
    /// <summary>
    /// Holds one version's record for mapping and validates it with the given validator.
    /// </summary>
    public abstract class DataDictionaryWrapper<T> : IDataDictionary
    {
        private readonly IValidator<T> _validator;

        protected DataDictionaryWrapper(IValidator<T> validator)
        {
            _validator = validator;
        }

        protected DataDictionaryWrapper(object dataDictionary, IValidator<T> validator) : this(validator)
        {
            DataDictionary = (T)dataDictionary;
        }

        public T DataDictionary { get; set; }

        object IDataDictionary.DataDictionary
        {
            get { return DataDictionary; }
            // A value that is not a T makes this cast throw InvalidCastException, so the wrapper
            // never holds a record of the wrong version.
            set { DataDictionary = (T)value; }
        }

        public ValidationResult Validate()
        {
            return _validator.Validate(DataDictionary);
        }
    }
}
