/*
 * Converts data dictionary objects between versions of the same family and marshals them to raw
 * bytes, delegating parsing to a provider and Excel work to a converter. One lazily created
 * instance holds tables from version to raw type, from version to wrapper type, and lists of
 * wrapper types that form families. A conversion wraps the source in its version's wrapper and
 * checks that source and destination are in one family but are different types. AutoMapper's
 * static Mapper then maps one wrapper into the other, and the result is optionally validated. The
 * file path reads bytes, parses them, converts them and marshals the result back to a file.
 */
using AutoMapper;
using CalreTec.Validation;
using calretec.datadictionary.COG._105;
using calretec.datadictionary.Converters.Excel;
using calretec.datadictionary.MTX._107;
using calretec.datadictionary.MTX._108;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace calretec.datadictionary
{
    public class DataDictionaryFactory : IDataDictionaryFactory, IExcelConvertable
    {
        /// <summary>
        /// Guards the one-time creation of the shared instance.
        /// </summary>
        static readonly object _locker = new object();
        private static IDataDictionaryFactory _instance = null;

        private readonly IDataDictionaryProvider _dataDictionaryProvider;
        private readonly Dictionary<DataDictionaryVersion, Type> _dataDictionaryTypesMapping;
        private readonly Dictionary<DataDictionaryVersion, Type> _dataDictionaryWrapperTypesMapping;
        private readonly IExcelConvertable _excelConverter;
        private readonly IReadOnlyList<IReadOnlyList<Type>> _dataDictionaryWrappersTypesMapping;

        public static IDataDictionaryFactory Instance
        {
            get
            {
                // This check lets calls made after creation skip the lock.
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        // Rechecked inside the lock so two threads that both saw null before
                        // locking do not each build an instance.
                        if (_instance == null)
                            _instance = new DataDictionaryFactory(new DataDictionaryProvider(), new ExcelConverter(new DataDictionaryProvider(), new ExcellSectionsFactory(new SectionsProviderFactory())) );
                    }
                }

                return _instance;
            }
        }

        private DataDictionaryFactory(IDataDictionaryProvider dataDictionaryProvider, IExcelConvertable excelConverter)
        {
            _dataDictionaryProvider = dataDictionaryProvider;
            _excelConverter = excelConverter;

            // Raw type for each version; DataDictionaryToByteArray uses only its values, to accept
            // an object.
            _dataDictionaryTypesMapping = new Dictionary<DataDictionaryVersion, Type>
            {
                { DataDictionaryVersion.Cog105, typeof(CogDataDictionary) },
                { DataDictionaryVersion.Cog106, typeof(calretec.datadictionary.COG._106.CogDataDictionary) },
                { DataDictionaryVersion.Mtx107, typeof(calretec.datadictionary.MTX._107.MtxDataDictionary) },
                { DataDictionaryVersion.Mtx108, typeof(calretec.datadictionary.MTX._108.MtxDataDictionary) }
            };

            // Wrapper type for each version; its value is the target type of a mapping.
            _dataDictionaryWrapperTypesMapping = new Dictionary<DataDictionaryVersion, Type>
            {
                { DataDictionaryVersion.Cog105, typeof(CogDataDictionaryWrapper) },
                { DataDictionaryVersion.Cog106, typeof(calretec.datadictionary.COG._106.CogDataDictionaryWrapper) },
                { DataDictionaryVersion.Mtx107, typeof(calretec.datadictionary.MTX._107.MtxDataDictionaryWrapper) },
                { DataDictionaryVersion.Mtx108, typeof(calretec.datadictionary.MTX._108.MtxDataDictionaryWrapper) }
            };

            // Each inner list is a family, and conversion is allowed only between two types of one
            // list: Cog105 to Cog106 passes, while Cog105 to Mtx107 is rejected.
            _dataDictionaryWrappersTypesMapping = new[] {
                new List<Type> {
                    { typeof(CogDataDictionaryWrapper)},
                    { typeof(calretec.datadictionary.COG._106.CogDataDictionaryWrapper)}
                    }.AsReadOnly(),

                new List<Type> {
                    { typeof(calretec.datadictionary.MTX._107.MtxDataDictionaryWrapper) },
                    { typeof(calretec.datadictionary.MTX._108.MtxDataDictionaryWrapper) }
                    }.AsReadOnly()
            };

            // Configures the global Mapper; because the constructor is private and is only called
            // from Instance, this setup happens when the instance is created.
            // CreateMissingTypeMaps lets type pairs that the profile does not declare still be
            // mapped.
            Mapper.Initialize(cfg =>
            {
                cfg.AddProfile<DataDictionaryMappingProfile>();
                cfg.CreateMissingTypeMaps = true;
            });
        }

        /// <summary>
        /// The check compares the exact runtime type with the four raw types, so a subclass of one
        /// is rejected; a null argument fails at GetType.
        /// </summary>
        public byte[] DataDictionaryToByteArray(object dataDictionary)
        {
            if (!_dataDictionaryTypesMapping.ContainsValue(dataDictionary.GetType()))
                throw new NotSupportedException();

            return StructureToByteArray(dataDictionary);
        }

        public object GetDataDictionary(byte[] data, DataDictionaryVersion dataDictionaryVersion)
        {
            return _dataDictionaryProvider.GetDataDictionary(data, dataDictionaryVersion);
        }

        public object GetDataDictionary(byte[] data, string dataDictionaryVersion)
        {
            return _dataDictionaryProvider.GetDataDictionary(data, dataDictionaryVersion);
        }

        /// <summary>
        /// Converts without validation and returns the raw object unwrapped from the destination
        /// wrapper.
        /// </summary>
        public object Convert(object sourceDataDictionary, DataDictionaryVersion destinationDataDictionaryVersion)
        {
            IDataDictionary destDataDictionary = ConvertDataDictionary(sourceDataDictionary, destinationDataDictionaryVersion);
            return destDataDictionary.DataDictionary;
        }

        public object GetDataDictionary(DataDictionaryVersion dataDictionaryVersion)
        {
            return _dataDictionaryProvider.GetDataDictionary(dataDictionaryVersion);
        }

        /// <summary>
        /// Validation runs on the converted wrapper, not on the source, and only when asked.
        /// </summary>
        public object Convert(object sourceDataDictionary, DataDictionaryVersion destinationDataDictionaryVersion, bool validate)
        {
            IDataDictionary destDataDictionary = ConvertDataDictionary(sourceDataDictionary, destinationDataDictionaryVersion);

            if (validate)
            {
                var validationResult = destDataDictionary.Validate();

                // ValidationResult.Success is null, so any returned result object counts as a
                // failure and its message is thrown.
                if (validationResult != ValidationResult.Success)
                    throw new DataDictionaryValidationException(validationResult.ErrorMessage);
            }

            return destDataDictionary.DataDictionary;
        }

        /// <summary>
        /// Turns the version text into the enum value whose description matches it, then converts
        /// without validation.
        /// </summary>
        public object Convert(object sourceDataDictionary, string destinationDataDictionaryVersion)
        {
            DataDictionaryVersion ddVersion = CalreTec.Helpers.HelperTools.GetValueFromDescription<DataDictionaryVersion>(destinationDataDictionaryVersion);
            return Convert(sourceDataDictionary, ddVersion);
        }

        /// <summary>
        /// File-to-file conversion skips validation and writes the marshaled layout of the
        /// converted raw object, which has the same size as that version's structure.
        /// </summary>
        public void Convert(string sourceFile, DataDictionaryVersion sourceDataDictionaryVersion, string destFile, DataDictionaryVersion destDataDictionaryVersion)
        {
            var fileData = File.ReadAllBytes(sourceFile);

            var srcDD = GetDataDictionary(fileData, sourceDataDictionaryVersion);
            var destDD = Convert(srcDD, destDataDictionaryVersion);

            var buffer = StructureToByteArray(destDD);
            File.WriteAllBytes(destFile, buffer);
        }

        public void ConvertDataDictionaryToExcel(object dataDictionary, DataDictionaryVersion dataDictionaryVersion, string filePath)
        {
            _excelConverter.ConvertDataDictionaryToExcel(dataDictionary, dataDictionaryVersion, filePath);
        }

        public object ConvertExcelToDataDictionary(string filePath)
        {
            return _excelConverter.ConvertExcelToDataDictionary(filePath);
        }

        /// <summary>
        /// Each step can throw NotSupportedException: an unknown source type, an unmapped
        /// destination version, a destination in another family, or a destination of the same
        /// version. For example, Mtx107 to Mtx107 passes the family check but fails the equality
        /// check.
        /// </summary>
        private IDataDictionary ConvertDataDictionary(object sourceDataDictionary, DataDictionaryVersion destinationDataDictionaryVersion)
        {
            var sourceDD = GetDataDictionaryWrapper(sourceDataDictionary);
            var srcDDType = sourceDD.GetType();
            var destDDType = GetDataDictionaryWrapperType(destinationDataDictionaryVersion);

            if (!IsDataDictionariesAreFromSameFamily(srcDDType, destDDType))
            {
                throw new NotSupportedException("Conversion to different Data Dictionary type is not supported.");
            }
            else if (srcDDType == destDDType)
            {
                throw new NotSupportedException("Conversion to same Data Dictionary version is not supported.");
            }

            // The overload that takes runtime types is needed because both wrapper types are only
            // known at run time; the result is cast back to the common interface.
            return (IDataDictionary)Mapper.Map(sourceDD, sourceDD.GetType(), destDDType);
        }

        /// <summary>
        /// Returns the wrapper type for a version, or throws NotSupportedException for a version
        /// missing from the table.
        /// </summary>
        private Type GetDataDictionaryWrapperType(DataDictionaryVersion dataDictionaryVersion)
        {
            if (_dataDictionaryWrapperTypesMapping.ContainsKey(dataDictionaryVersion))
                return _dataDictionaryWrapperTypesMapping[dataDictionaryVersion];
            else
                throw new NotSupportedException();
        }

        /// <summary>
        /// These type tests also match subclasses, unlike the exact check in
        /// DataDictionaryToByteArray. Each wrapper gets the generic validator from the COG._105
        /// namespace, closed over the matching raw type, and any other object throws
        /// NotSupportedException.
        /// </summary>
        private IDataDictionary GetDataDictionaryWrapper(object sourceDataDictionary)
        {
            if (sourceDataDictionary is CogDataDictionary)
                return new CogDataDictionaryWrapper(sourceDataDictionary, new calretec.datadictionary.COG._105.DataDictionaryValidator<CogDataDictionary>());
            else if (sourceDataDictionary is calretec.datadictionary.COG._106.CogDataDictionary)
                return new calretec.datadictionary.COG._106.CogDataDictionaryWrapper(sourceDataDictionary, new calretec.datadictionary.COG._105.DataDictionaryValidator<calretec.datadictionary.COG._106.CogDataDictionary>());
            else if (sourceDataDictionary is calretec.datadictionary.MTX._107.MtxDataDictionary)
                return new calretec.datadictionary.MTX._107.MtxDataDictionaryWrapper(sourceDataDictionary, new calretec.datadictionary.COG._105.DataDictionaryValidator<calretec.datadictionary.MTX._107.MtxDataDictionary>());
            else if (sourceDataDictionary is calretec.datadictionary.MTX._108.MtxDataDictionary)
                return new calretec.datadictionary.MTX._108.MtxDataDictionaryWrapper(sourceDataDictionary, new calretec.datadictionary.COG._105.DataDictionaryValidator<calretec.datadictionary.MTX._108.MtxDataDictionary>());
            else
                throw new NotSupportedException();
        }

        private bool IsDataDictionariesAreFromSameFamily(Type dDWrapperTypeSrc, Type dDWrapperTypeDest)
        {
            // True only when one family list holds both wrapper types.
            return _dataDictionaryWrappersTypesMapping.Any(dDWrapperType => dDWrapperType.Contains(dDWrapperTypeSrc) && dDWrapperType.Contains(dDWrapperTypeDest));
        }

        #region Static methods
        /// <summary>
        /// Size comes from the marshaled layout, not the managed object. The structure is copied
        /// into unmanaged memory and then into the managed array, and the unmanaged block is
        /// released before returning.
        /// </summary>
        public static byte[] StructureToByteArray(object structure)
        {
            int size = Marshal.SizeOf(structure);

            byte[] buffer = new byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(size);

            Marshal.StructureToPtr(structure, ptr, true);
            Marshal.Copy(ptr, buffer, 0, size);
            Marshal.FreeHGlobal(ptr);

            return buffer;
        }
        #endregion
    }
}
