/*
 * Builds one device memory registry record from parsed command-line options and writes its
 * serialized bytes into the device's memory-mapping table. The record goes into the slot chosen by
 * the record name, and the device model's in-memory record list is then updated to match.
 * LocalOptions re-runs its property's validation rule on every set. PerformAsyncInternal validates
 * all options again and takes the record length from the hex Size or, failing that, from the
 * length of the file passed in. It then builds and serializes the record, works out the slot
 * address, and copies the bytes through the memory interface. The action needs "MemDotH" and
 * "CompositeDevice" entries in SequentiallyInjectedObjects.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.Actions;
using CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.DeviceMemoryRegistry;
using CalreTec.FirmwareUpgrader.Devices;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CalreTec.FirmwareUpgrader.Types;
using CalreTec.IO.MemDotH;
using CalreTec.IO.Ports.SP.CommonStructs;
using CalreTec.Validation;
using CommandLine;
using MvvmValidation;
using ValidationResult = System.ComponentModel.DataAnnotations.ValidationResult;

namespace CalreTec.FirmwareUpgrader.Actions
{
    /// <summary>
    /// Exported as an IArgumentsAction with Name and Type metadata, so composition can find the
    /// action by its display name.
    /// </summary>
    [Serializable]
    [Export(typeof(IArgumentsAction))]
    [ExportMetadata("Name", ActionName)]
    [ExportMetadata("Type", typeof(UpdateDeviceMemoryRegistryRecord))]
    public class UpdateDeviceMemoryRegistryRecord : ArgumentsActionBase
    {
        private const string ActionName = "Update Device Memory Registry Record";

        public override string Name => ActionName;

        public UpdateDeviceMemoryRegistryRecord()
        {
            // ArgumentsStruct is assigned before OnObjectCreated runs, so that hook already sees
            // these options.
            ArgumentsStruct = new LocalOptions();
            OnObjectCreated();
        }

        /// <summary>
        /// The verb and the Option long names below are what the command-line parser matches, for
        /// example --dest and --srcM.
        /// </summary>
        [Verb("UpdateDeviceMemoryRegistryRecord")]
        public class LocalOptions : Options
        {
            private string _memoryRegistryRecordIndex;
            private string _destAddress;
            private string _srcAddress;
            private string _destType;
            private string _srcType;
            private string _size;

            [Option("name", Required = true, HelpText = "Memory mapping table record name.")]
            public string MemoryRegistryRecordIndex
            {
                get { return _memoryRegistryRecordIndex; }
                // Each setter first stores the value, then raises the change event under the
                // option's long name, then re-runs only this property's validation rule.
                set
                {
                    _memoryRegistryRecordIndex = value;
                    RaiseOptionChangedEvent(this, "name", value.ToString());
                    Validator.Validate(() => MemoryRegistryRecordIndex);
                }
            }

            [Option("dest", Required = true, HelpText = "Memory record destination address.")]
            public string DestAddress
            {
                get { return _destAddress; }
                set
                {
                    _destAddress = value;
                    RaiseOptionChangedEvent(this, "dest", value);
                    Validator.Validate(() => DestAddress);
                }
            }

            [Option("destM", Required = true, HelpText = "Memory record destination Type")]
            public string DestType
            {
                get { return _destType; }
                set
                {
                    _destType = value;
                    RaiseOptionChangedEvent(this, "destM", value);
                    Validator.Validate(() => DestType);
                }
            }

            [Option("src", Required = true, HelpText = "Memory record source address.")]
            public string SrcAddress
            {
                get { return _srcAddress; }
                set
                {
                    _srcAddress = value;
                    RaiseOptionChangedEvent(this, "src", value);
                    Validator.Validate(() => SrcAddress);
                }
            }

            [Option("srcM", Required = true, HelpText = "Memory record source Type.")]
            public string SrcType
            {
                get { return _srcType; }
                set
                {
                    _srcType = value;
                    RaiseOptionChangedEvent(this, "srcM", value);
                    Validator.Validate(() => SrcType);
                }
            }

            [Option("size", Required = false, HelpText = "Memory record size.")]
            public string Size
            {
                get { return _size; }
                set
                {
                    _size = value;
                    RaiseOptionChangedEvent(this, "size", value);
                    Validator.Validate(() => Size);
                }
            }

            public LocalOptions()
            {
                // Each rule converts a DataAnnotations ValidationResult from a dedicated validator
                // into an MvvmValidation RuleResult. Size is the only optional option, and its
                // validator is wrapped in EmptyArgumentFormatValidatorDecorator.
                Validator.AddRule(() => DestAddress, () => TypeMapper.Mapper.Map<ValidationResult, RuleResult>(new AddressValidator().Validate(DestAddress)));
                Validator.AddRule(() => DestType, () => TypeMapper.Mapper.Map<ValidationResult, RuleResult>(new MemoryTypeValidator().Validate(DestType)));
                Validator.AddRule(() => SrcAddress, () => TypeMapper.Mapper.Map<ValidationResult, RuleResult>(new AddressValidator().Validate(SrcAddress)));
                Validator.AddRule(() => SrcType, () => TypeMapper.Mapper.Map<ValidationResult, RuleResult>(new MemoryTypeValidator().Validate(SrcType)));
                Validator.AddRule(() => MemoryRegistryRecordIndex, () => TypeMapper.Mapper.Map<ValidationResult, RuleResult>(new MemoryRegistryRecordIndexValidator().Validate(MemoryRegistryRecordIndex)));
                Validator.AddRule(() => Size, () => TypeMapper.Mapper.Map<ValidationResult, RuleResult>(new EmptyArgumentFormatValidatorDecorator(new MemorySizeValidator()).Validate(Size)));
            }
        }

        protected override async Task<object> PerformAsyncInternal(object Object, CancellationToken token)
        {
            var result = new TaskCompletionSource<object>();

            // Stays 0 when Size does not parse and the file does not exist, so the record is then
            // built with length 0.
            long length = 0;

            // Validation runs again here even though setters already validated. All failures are
            // joined into one message with a period after each, e.g. "Bad dest.Bad srcM.".
            var validationResult = await ArgsValidationRule();

            if (!validationResult.IsValid)
            {
                var err = validationResult.Errors.Aggregate("", (current, error) => current + error + ".");
                throw new MvvmValidation.ValidationException(err);
            }

            // Any exception in this block, such as a non-string input or a Size shorter than two
            // characters, is rethrown as a ValidationException built from the same error
            // aggregate.
            try
            {
                var filePath = (string)Object;

                // The first two characters (a prefix such as "0x") are dropped before hex parsing,
                // e.g. "0x400" becomes "400", which is 1024. A null Size gives null here, the
                // parse fails, and the length of the input file is used instead.
                var recordSize = ((LocalOptions)ArgumentsStruct).Size?.Remove(0, 2);
                if (!long.TryParse(recordSize, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out length))
                    if (File.Exists(filePath))
                    {
                        using (var file = File.OpenRead(filePath))
                        {
                            length = file.Length;
                        }
                    }
            }
            catch (Exception)
            {
                var err = validationResult.Errors.Aggregate("", (current, error) => current + error + ".");
                throw new MvvmValidation.ValidationException(err);
            }

            // Both memory types are parsed as case-sensitive MemoryType names.
            var dmrr = new DeviceMemoryRegistryRecord(
                ((LocalOptions)ArgumentsStruct).DestAddress,
                (MemoryType)Enum.Parse(typeof(MemoryType), ((LocalOptions)ArgumentsStruct).DestType),
                ((LocalOptions)ArgumentsStruct).SrcAddress,
                (MemoryType)Enum.Parse(typeof(MemoryType), ((LocalOptions)ArgumentsStruct).SrcType),
                length);
            var data = dmrr.Serialize();

            // The serialized record must be exactly RecordByteSize bytes. Otherwise it would
            // overrun or misalign its neighbouring slot, so the action stops before writing
            // anything.
            if (data.Length != dmrr.RecordByteSize)
            {
                var err = validationResult.Errors.Aggregate("", (current, error) => current + error + ".");
                throw new MvvmValidation.ValidationException(err);
            }
                

            var memDotH = (IDeviceMemoryInterface)SequentiallyInjectedObjects["MemDotH"].Get();
            var compDevice = (CompositeDevice)SequentiallyInjectedObjects["CompositeDevice"].Get();

            // The MemoryMapping entry describes where the table itself lives. Its DestAddress is a
            // hex string with a two-character prefix.
            var MemoryMap = compDevice.DeviceMemoryMap[MemoryMappingElement.MemoryMappingRecordElement.MemoryMapping];
            var MemoryMapAddress = uint.Parse(MemoryMap.DestAddress.Remove(0, 2), NumberStyles.HexNumber);

            // The record name is matched to the enum ignoring case, and its numeric value is the
            // slot index.
            var memoryMappingRecordIndex = (MemoryMappingElement.MemoryMappingRecordElement)Enum.Parse(typeof(MemoryMappingElement.MemoryMappingRecordElement), ((LocalOptions)ArgumentsStruct).MemoryRegistryRecordIndex, true);
            // Slot address = table base + index × record size. For example, a base of 0x1000,
            // index 3 and a 16-byte record give 0x1030.
            var recordAddress = MemoryMapAddress + (uint)((sbyte)memoryMappingRecordIndex * dmrr.RecordByteSize);

            // The bytes go into the memory type of the table, not the record's own source or
            // destination type.
            await memDotH.Memcpy(recordAddress, MemoryMap.DestMemoryType, data, 0, (uint) data.Length, null, token);

            // The cached record is replaced only after the device write completes, and only when
            // the model is a CDeviceBase.
            if (compDevice.Model is CalreTec.FirmwareUpgrader.Devices.CDeviceBase cdDevice)
                cdDevice.MemoryMapRecords[memoryMappingRecordIndex] = dmrr;

            // The input is returned unchanged, so a following action receives the same file path.
            return Object;
        }
    }
}
