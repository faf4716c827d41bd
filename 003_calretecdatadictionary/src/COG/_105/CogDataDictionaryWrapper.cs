/*
 * Binds the generic wrapper to the version 105 record; both constructors only pass their arguments
 * to the base class.
 */
using CalreTec.Validation;

namespace calretec.datadictionary.COG._105
{
    public class CogDataDictionaryWrapper : DataDictionaryWrapper<CogDataDictionary>
    {
        public CogDataDictionaryWrapper(IValidator<CogDataDictionary> validator) : base(validator)
        { }

        public CogDataDictionaryWrapper(object dataDictionary, IValidator<CogDataDictionary> validator) : base(dataDictionary, validator)
        { }
    }
}
