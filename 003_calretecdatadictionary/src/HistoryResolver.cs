/*
 * Maps the History arrays between COG._105 and COG._106, and between MTX._107 and MTX._108, in
 * both directions. Each Resolve passes the source's array and the destination's own array to the
 * generic Map. Map fills the destination element by element through the mapper in the resolution
 * context, so that mapper needs a map from each source element type to its destination element
 * type. The element types change with the direction, which is why there are four Resolve
 * overloads.
 */
using System;
using AutoMapper;
using calretec.datadictionary.COG._105;
using calretec.datadictionary.DataDictCommon;
using calretec.datadictionary.MTX._107;

namespace calretec.datadictionary
{
    /// <summary>
    /// The versions keep different numbers of history entries, so the entries are mapped from the
    /// first on into the destination's own array, as many as it holds.
    /// </summary>
    internal class HistoryResolver :
        IValueResolver<COG._105.CogDataDictionary, COG._106.CogDataDictionary, DataDictionaryElementBundle<DataDictionaryHeader, AIO_DEF_ResultHistoryType>[]>,
        IValueResolver<COG._106.CogDataDictionary, COG._105.CogDataDictionary, DataDictionaryElementBundle<DataDictionaryHeader, AIO_DEF_COG_ResultHistoryType>[]>,
        IValueResolver<MTX._107.MtxDataDictionary, MTX._108.MtxDataDictionary, DataDictionaryElementBundle<DataDictionaryHeader, AIO_DEF_ResultHistoryType>[]>,
        IValueResolver<MTX._108.MtxDataDictionary, MTX._107.MtxDataDictionary, DataDictionaryElementBundle<DataDictionaryHeader, AIO_DEF_MTX_ResultHistoryType>[]>
    {
        public DataDictionaryElementBundle<DataDictionaryHeader, AIO_DEF_ResultHistoryType>[] Resolve(COG._105.CogDataDictionary source, COG._106.CogDataDictionary destination,
            DataDictionaryElementBundle<DataDictionaryHeader, AIO_DEF_ResultHistoryType>[] destMember, ResolutionContext context)
        {
            // The destination's existing array is filled in place and returned, so the destination
            // member keeps its own length and array object.
            return Map(source.History, destination.History, context);
        }

        public DataDictionaryElementBundle<DataDictionaryHeader, AIO_DEF_COG_ResultHistoryType>[] Resolve(COG._106.CogDataDictionary source, COG._105.CogDataDictionary destination,
            DataDictionaryElementBundle<DataDictionaryHeader, AIO_DEF_COG_ResultHistoryType>[] destMember, ResolutionContext context)
        {
            return Map(source.History, destination.History, context);
        }

        public DataDictionaryElementBundle<DataDictionaryHeader, AIO_DEF_ResultHistoryType>[] Resolve(MTX._107.MtxDataDictionary source, MTX._108.MtxDataDictionary destination,
            DataDictionaryElementBundle<DataDictionaryHeader, AIO_DEF_ResultHistoryType>[] destMember, ResolutionContext context)
        {
            return Map(source.History, destination.History, context);
        }

        public DataDictionaryElementBundle<DataDictionaryHeader, AIO_DEF_MTX_ResultHistoryType>[] Resolve(MTX._108.MtxDataDictionary source, MTX._107.MtxDataDictionary destination,
            DataDictionaryElementBundle<DataDictionaryHeader, AIO_DEF_MTX_ResultHistoryType>[] destMember, ResolutionContext context)
        {
            return Map(source.History, destination.History, context);
        }

        /// <summary>
        /// Copies only as many entries as the shorter array holds. For MTX._107 to _108, the 16
        /// source entries fill slots 0 to 15 of the 32-slot array, and slots 16 to 31 keep their
        /// existing values. For _108 to _107, only entries 0 to 15 are mapped and entries 16 to 31
        /// are dropped.
        /// </summary>
        private static TDestination[] Map<TSource, TDestination>(TSource[] source, TDestination[] destination, ResolutionContext context)
        {
            // Both arrays must be non-null, or reading Length throws NullReferenceException.
            for (var i = 0; i < Math.Min(source.Length, destination.Length); i++)
                destination[i] = context.Mapper.Map<TSource, TDestination>(source[i]);
            return destination;
        }
    }
}
