/*
 * Gives the same two section lists without a version argument, since ISectionsProviderFactory
 * hands out one provider per version.
 */
using System.Collections.Generic;

namespace calretec.datadictionary.Converters.Excel {
    internal interface ISectionsProvider {
        List<DataDictionarySectionToExcell> GetToExcellSections(object dataDictionary);

        List<DataDictionarySectionFromExcell> GetFromExcellSections(object dataDictionary);
    }
}
