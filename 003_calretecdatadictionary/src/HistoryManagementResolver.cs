/*
 * Builds the destination's history counters for the mappings COG._106 to COG._105 and MTX._108 to
 * MTX._107. Each Resolve passes the source's counters and the destination's HistoryCount to Fit,
 * which returns new counters rather than changing the source's.
 */
using System;
using AutoMapper;
using calretec.datadictionary.DataDictCommon;

namespace calretec.datadictionary
{
    /// <summary>
    /// Going back to a version with fewer history entries keeps only the first ones (see
    /// HistoryResolver), so the counters are cut to that number.
    /// </summary>
    internal class HistoryManagementResolver :
        IValueResolver<COG._106.CogDataDictionary, COG._105.CogDataDictionary, AIO_DEF_HistoryManagementType>,
        IValueResolver<MTX._108.MtxDataDictionary, MTX._107.MtxDataDictionary, AIO_DEF_HistoryManagementType>
    {
        public AIO_DEF_HistoryManagementType Resolve(COG._106.CogDataDictionary source, COG._105.CogDataDictionary destination,
            AIO_DEF_HistoryManagementType destMember, ResolutionContext context)
        {
            return Fit(source.HistoryManagement, COG._105.CogDataDictionary.HistoryCount);
        }

        public AIO_DEF_HistoryManagementType Resolve(MTX._108.MtxDataDictionary source, MTX._107.MtxDataDictionary destination,
            AIO_DEF_HistoryManagementType destMember, ResolutionContext context)
        {
            return Fit(source.HistoryManagement, MTX._107.MtxDataDictionary.HistoryCount);
        }

        /// <summary>
        /// historyCount must not be zero, because the modulus below would then throw
        /// DivideByZeroException.
        /// </summary>
        private static AIO_DEF_HistoryManagementType Fit(AIO_DEF_HistoryManagementType historyManagement, int historyCount)
        {
            // With MTX, 20 source entries and a count of 16 give 16 entries and NextEntryIndex 16
            // % 16 = 0, so writing starts again at the first slot. With 5 entries both values stay
            // 5.
            var entries = Math.Min(historyManagement.NumberOfEntries, historyCount);
            return new AIO_DEF_HistoryManagementType
            {
                NumberOfEntries = (ushort)entries,
                NextEntryIndex = (ushort)(entries % historyCount)
            };
        }
    }
}
