/*
 * Gets the sections provider for a version from the provider factory and asks it for the write or
 * read section list of one dictionary instance. Both public methods share GetSections and pass it
 * a lambda that captures the dictionary. The provider is therefore looked up on every call and
 * only then receives the dictionary.
 */
using System.Collections.Generic;

namespace calretec.datadictionary.Converters.Excel
{
    internal class ExcellSectionsFactory : IExcellSectionsFactory
    {
        private readonly ISectionsProviderFactory _sectionsProviderFactory;

        public ExcellSectionsFactory(ISectionsProviderFactory sectionsProviderFactory)
        {
            _sectionsProviderFactory = sectionsProviderFactory;
        }

        public List<DataDictionarySectionToExcell> GetToExcellSections(object dataDictionary,
            DataDictionaryVersion dataDictionaryVersion)
        {
            return GetSections(dataDictionaryVersion,
                provider => provider.GetToExcellSections(dataDictionary));
        }

        public List<DataDictionarySectionFromExcell> GetFromExcellSections(object dataDictionary,
            DataDictionaryVersion dataDictionaryVersion)
        {
            return GetSections(dataDictionaryVersion,
                provider => provider.GetFromExcellSections(dataDictionary));
        }

        /// <summary>
        /// T is limited to section types so both list kinds go through this one path.
        /// </summary>
        private List<T> GetSections<T>(DataDictionaryVersion dataDictionaryVersion,
            System.Func<ISectionsProvider, List<T>> func) where T : DataDictionarySectionBase
        {
            var provider = _sectionsProviderFactory.GetSectionsProvider(dataDictionaryVersion);
            return func(provider);
        }
    }
}
