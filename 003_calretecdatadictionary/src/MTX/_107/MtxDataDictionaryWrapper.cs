/*
 * Binds the 1.7 MTX record to the generic wrapper, so it can be held as IDataDictionary and
 * checked by a validator for that record.
 */
using CalreTec.Validation;

namespace calretec.datadictionary.MTX._107
{
    public class MtxDataDictionaryWrapper : DataDictionaryWrapper<MtxDataDictionary>
    {
        public MtxDataDictionaryWrapper(IValidator<MtxDataDictionary> validator) : base(validator)
        { }

        public MtxDataDictionaryWrapper(object dataDictionary, IValidator<MtxDataDictionary> validator) : base(dataDictionary, validator)
        { }
    }
}
