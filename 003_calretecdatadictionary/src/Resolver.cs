/*
 * Converts measurement results in both directions between the COG._105 forms, numbered by
 * LegacyCOGMedLibParameter, and the COG._106/common forms, numbered by MedLibParameter.
 * Last-measurement results are converted as whole arrays, and history entries as bit masks of
 * parameters. Every conversion goes through TryGetParameter, which matches enum members by name.
 * Remap applies that matching one bit at a time.
 */
using System;
using AutoMapper;
using calretec.datadictionary.COG._105;
using calretec.datadictionary.DataDictCommon;

namespace calretec.datadictionary
{
    /// <summary>
    /// Maps results between the legacy COG numbering of the parameters (LegacyCOGMedLibParameter)
    /// and MedLibParameter by name, since the numbers differ (PpAll is 8 in one and 32 in the
    /// other). Results whose parameter has no counterpart are left out.
    /// </summary>
    internal class Resolver :
        IValueResolver<COG._105.AIO_DEF_COG_LastMeasurementResultType, COG._106.AIO_DEF_COG_LastMeasurementResultType, MedLibResultType[]>,
        IValueResolver<COG._106.AIO_DEF_COG_LastMeasurementResultType, COG._105.AIO_DEF_COG_LastMeasurementResultType, DataDictCommon.Legacy.MedLibResultType[]>,
        IValueResolver<AIO_DEF_COG_ResultHistoryType, AIO_DEF_ResultHistoryType, ulong>,
        IValueResolver<AIO_DEF_ResultHistoryType, AIO_DEF_COG_ResultHistoryType, ushort>
    {
        public MedLibResultType[] Resolve(COG._105.AIO_DEF_COG_LastMeasurementResultType source, COG._106.AIO_DEF_COG_LastMeasurementResultType destination,
            MedLibResultType[] destMember, ResolutionContext context)
        {
            // The result array keeps the source's length. Kept results are packed to the front and
            // the rest stay default. For example, source results [A, X, B], where X has no
            // counterpart, become [A', B', default].
            var results = new MedLibResultType[source.Results.Length];
            var count = 0;
            foreach (var result in source.Results)
                if (TryGetParameter(result.Parameter, out MedLibParameter parameter))
                    results[count++] = new MedLibResultType { Parameter = parameter, Value = result.Value, Error = result.Error };
            return results;
        }

        public DataDictCommon.Legacy.MedLibResultType[] Resolve(COG._106.AIO_DEF_COG_LastMeasurementResultType source, COG._105.AIO_DEF_COG_LastMeasurementResultType destination,
            DataDictCommon.Legacy.MedLibResultType[] destMember, ResolutionContext context)
        {
            // The same packing as the other direction, into the legacy result type.
            var results = new DataDictCommon.Legacy.MedLibResultType[source.Results.Length];
            var count = 0;
            foreach (var result in source.Results)
                if (TryGetParameter(result.Parameter, out LegacyCOGMedLibParameter parameter))
                    results[count++] = new DataDictCommon.Legacy.MedLibResultType { Parameter = parameter, Value = (ushort)result.Value, Error = result.Error };
            return results;
        }

        public ulong Resolve(AIO_DEF_COG_ResultHistoryType source, AIO_DEF_ResultHistoryType destination, ulong destMember, ResolutionContext context)
        {
            return Remap<LegacyCOGMedLibParameter, MedLibParameter>(source.Results);
        }

        public ushort Resolve(AIO_DEF_ResultHistoryType source, AIO_DEF_COG_ResultHistoryType destination, ushort destMember, ResolutionContext context)
        {
            // Casting to ushort keeps only the low 16 bits, so a remapped parameter whose legacy
            // value is 16 or more is lost from the mask.
            return (ushort)Remap<MedLibParameter, LegacyCOGMedLibParameter>(source.Results);
        }

        /// <summary>
        /// Moves each set bit of a parameter mask to the bit of the parameter with the same name.
        /// </summary>
        private static ulong Remap<TSource, TDestination>(ulong results) where TSource : struct, Enum where TDestination : struct, Enum
        {
            // Walks all 64 bits of the mask. If the source member at bit 8 has the same name as a
            // destination member of value 32, then bit 8 of the input becomes bit 32 of the
            // output.
            ulong remapped = 0;
            for (var bit = 0; bit < 64; bit++)
                if ((results & (1UL << bit)) != 0 && TryGetParameter((Enum)Enum.ToObject(typeof(TSource), bit), out TDestination parameter))
                    remapped |= 1UL << Convert.ToInt32(parameter);
            return remapped;
        }

        private static bool TryGetParameter<TDestination>(Enum parameter, out TDestination destination) where TDestination : struct, Enum
        {
            // Enum.TryParse here is case-sensitive and also accepts numeric strings and comma
            // lists. IsDefined then requires the parsed value to be a single declared member.
            return Enum.TryParse(parameter.ToString(), out destination) && Enum.IsDefined(typeof(TDestination), destination);
        }
    }
}
