/*
 * Declares a source of Excel section lists for a data dictionary: one list for writing it out and
 * one for reading it back, both chosen by version.
 */
using System.Collections.Generic;

namespace calretec.datadictionary.Converters.Excel {
    internal interface IExcellSectionsFactory {
        List<DataDictionarySectionToExcell> GetToExcellSections(object dataDictionary, DataDictionaryVersion dataDictionaryVersion);

        List<DataDictionarySectionFromExcell> GetFromExcellSections(object dataDictionary, DataDictionaryVersion dataDictionaryVersion);
    }
}
