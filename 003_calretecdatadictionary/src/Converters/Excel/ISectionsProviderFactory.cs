/*
 * Maps a data dictionary version to the sections provider for it.
 */
namespace calretec.datadictionary.Converters.Excel {
    internal interface ISectionsProviderFactory {
        ISectionsProvider GetSectionsProvider(DataDictionaryVersion dataDictionaryVersion);
    }
}
