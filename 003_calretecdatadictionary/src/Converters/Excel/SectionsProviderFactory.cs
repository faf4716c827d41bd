/*
 * Chooses the section provider for a data dictionary version, creating a new instance on every
 * call.
 */
using System;

namespace calretec.datadictionary.Converters.Excel
{
    class SectionsProviderFactory : ISectionsProviderFactory
    {
        public ISectionsProvider GetSectionsProvider(DataDictionaryVersion dataDictionaryVersion)
        {
            switch (dataDictionaryVersion)
            {
                // Cog105 and Cog106 get separate providers because their section lists differ.
                case DataDictionaryVersion.Cog105:
                    return new Cog105SectionsProvider();
                    
                case DataDictionaryVersion.Cog106:
                    return new Cog106SectionsProvider();

                case DataDictionaryVersion.Mtx107:
                    return new Mtx107SectionsProvider();

                case DataDictionaryVersion.Mtx108:
                    return new Mtx108SectionsProvider();

                // Any version without a case here throws NotSupportedException.
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
