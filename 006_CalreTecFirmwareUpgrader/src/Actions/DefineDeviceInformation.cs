/*
 * Writes new device information to the connected device from command-line options. The options are
 * parsed into LocalOptions, and each property setter validates its value as soon as it is
 * assigned. The inherited perform step then takes the device's current information, applies every
 * non-blank option to it through SetDeviceInformation, and sends the result to the device. Type
 * options are checked by type-format validators and version options by a version-format validator.
 * The serial number and the three display names are optional. The class is exported for
 * composition as an IArgumentsAction, with its name and type as metadata, so a host can find it
 * among other argument actions.
 */
using System;
using System.Composition;
using CalreTec.Actions;
using CalreTec.FirmwareUpgrader.Devices.CFUDevices;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CalreTec.FirmwareUpgrader.Types;
using CalreTec.Platforms.Device;
using CalreTec.Platforms.Device.Validators;
using CalreTec.Validation;
using CalreTec.Validation.Formats;
using CommandLine;
using MvvmValidation;

namespace CalreTec.FirmwareUpgrader.Actions
{
    /// <summary>
    ///     The action define a new version of a device.
    /// </summary>
    [Serializable]
    [Export(typeof(IArgumentsAction))]
    [ExportMetadata("Name", ActionName)]
    [ExportMetadata("Type", typeof (DefineDeviceInformation))]
    public class DefineDeviceInformation : DeviceInformationActionBase
    {
        /// <summary>
        /// Used both by Name and by the Name export metadata, so the displayed name and the
        /// composition metadata always match.
        /// </summary>
        private const string ActionName = "Define Device Information";

        /// <summary>
        ///     Gets the action name
        /// </summary>
        public override string Name
        {
            get { return ActionName; }
        }

        /// <summary>
        /// The options object is created first so ArgumentsStruct is already in place when
        /// OnObjectCreated is called. SetDeviceInformation later casts ArgumentsStruct back to
        /// LocalOptions, so it must hold that type.
        /// </summary>
        public DefineDeviceInformation()
        {
            ArgumentsStruct = new LocalOptions();

            OnObjectCreated();
        }

        /// <summary>
        /// Adds no checks at program time; for this action, the argument rules run in the base
        /// perform step are the only validation.
        /// </summary>
        protected override void ValidateDurringProgram()
        {
        }

        /// <summary>
        /// Calls each setter on the target only when the option is not null, empty or whitespace.
        /// In the base perform step the target is the clone of the device's current information, so
        /// an omitted option such as the serial number leaves the device's existing value in place.
        /// When called from GetDeviceInformation the target is a fresh DeviceInformation, so
        /// omitted fields keep whatever that object starts with.
        /// </summary>
        protected override void SetDeviceInformation(IDeviceInformation deviceInformation)
        {
            // The cast depends on the constructor having stored a LocalOptions in ArgumentsStruct.
            var options = (LocalOptions) ArgumentsStruct;

            SetDeviceInformationProperty(options.SerialNumber,
                () => deviceInformation.SetSerialNumber(options.SerialNumber));
            SetDeviceInformationProperty(options.ModelType,
                () => deviceInformation.SetModel(options.ModelType));
            SetDeviceInformationProperty(options.ModelVersion,
                () => deviceInformation.SetModelVersion(options.ModelVersion));
            SetDeviceInformationProperty(options.ModelDisplayName,
                () => deviceInformation.SetModelDisplayName(options.ModelDisplayName));
            // The CFU type goes in as the raw option text, the same string the CfuType rule
            // checked when the option was set; its version follows as a separate call.
            SetDeviceInformationProperty(options.CfuType,
                () => deviceInformation.SetCfu(options.CfuType));
            SetDeviceInformationProperty(options.CfuVersion,
                () => deviceInformation.SetCfuVersion(options.CfuVersion));
            SetDeviceInformationProperty(options.CfuDisplayName,
                () => deviceInformation.SetCfuDisplayName(options.CfuDisplayName));
            // Firmware type, version and display name are applied in the same way as the CFU ones,
            // each skipped when blank.
            SetDeviceInformationProperty(options.FirmwareType,
                () => deviceInformation.SetFirmware(options.FirmwareType));
            SetDeviceInformationProperty(options.FirmwareVersion,
                () => deviceInformation.SetFirmwareVersion(options.FirmwareVersion));
            SetDeviceInformationProperty(options.FirmwareDisplayName,
                () => deviceInformation.SetFirmwareDisplayName(options.FirmwareDisplayName));
            // Medical library and data dictionary versions are required by the parser, but they
            // still pass through the blank check, so an empty value is skipped rather than
            // written.
            SetDeviceInformationProperty(options.MedicalLibraryVersion,
                () => deviceInformation.SetMedicalLibraryVersion(options.MedicalLibraryVersion));
            SetDeviceInformationProperty(options.DataDictionaryVersion,
                () => deviceInformation.SetDataDictionaryVersion(options.DataDictionaryVersion));
        }

        /// <summary>
        /// Options for the DefineDeviceInformation verb. Each setter stores the value, raises the
        /// option-changed event with the short option name, and then re-runs that property's rule,
        /// in that order because the rule reads the value back through the getter.
        /// </summary>
        [Verb("DefineDeviceInformation")]
        public class LocalOptions : ArgumentsActionBase.Options
        {
            /// <summary>
            /// Lists of the accepted names, matching the lists written into the help text of the
            /// three type options.
            /// </summary>
            private const string AllCfus = "Cfu, StDfu.";
            private const string AllFirmwares = "CGM, MTX, VSM_SA.";
            private const string AllDeviceModels = "AiO, AiOGluco, AiOLite.";

            private string _cfuDisplayName;

            private string _cfuType;

            private string _cfuVersion;

            private string _dataDictionaryVersion;

            private string _firmwareDisplayName;

            private string _firmwareType;

            private string _firmwareVersion;

            private string _medicalLibraryVersion;

            private string _modelDisplayName;

            private string _modelType;

            private string _modelVersion;

            private string _serialNumber;

            /// <summary>
            /// Registers one rule per option. Each rule runs a DataAnnotations format validator on
            /// the current property value and maps its ValidationResult to the RuleResult that the
            /// MvvmValidation validator expects. The four options marked Required = false (the
            /// serial number and the three display names) are the ones whose validator is wrapped
            /// in EmptyArgumentFormatValidatorDecorator. The required type and version options use
            /// their validators directly.
            /// </summary>
            public LocalOptions()
            {
                //Validator For SerialNumber
                Validator.AddRule(() => SerialNumber,
                    () =>
                        TypeMapper.Mapper.Map
                            <System.ComponentModel.DataAnnotations.ValidationResult, MvvmValidation.RuleResult>(
                                new EmptyArgumentFormatValidatorDecorator(new SerialNumberFormatValidator()).Validate(
                                    SerialNumber)));

                //Validator For ModelType
                Validator.AddRule(() => ModelType,
                    () =>
                        TypeMapper.Mapper.Map<System.ComponentModel.DataAnnotations.ValidationResult, RuleResult>(
                            new ModelTypeFormatValidator().Validate(ModelType)));

                //Validator For ModelVersion
                Validator.AddRule(() => ModelVersion,
                    () => TypeMapper.Mapper.Map<System.ComponentModel.DataAnnotations.ValidationResult, RuleResult>(
                        new VersionFormatValidator().Validate(ModelVersion)));

                //Validator For ModelDisplayName
                Validator.AddRule(() => ModelDisplayName,
                    () =>
                        TypeMapper.Mapper.Map<System.ComponentModel.DataAnnotations.ValidationResult, RuleResult>(
                            new EmptyArgumentFormatValidatorDecorator(new DisplayNameFormatValidator()).Validate(
                                ModelDisplayName)));

                //Validator For CfuType
                Validator.AddRule(() => CfuType,
                    () =>
                        TypeMapper.Mapper.Map<System.ComponentModel.DataAnnotations.ValidationResult, RuleResult>(
                            new CfuTypeFormatValidator().Validate(CfuType)));

                //Validator For CfuVersion
                Validator.AddRule(() => CfuVersion,
                    () =>
                        TypeMapper.Mapper.Map<System.ComponentModel.DataAnnotations.ValidationResult, RuleResult>(
                            new VersionFormatValidator().Validate(CfuVersion)));


                //Validator For CfuDisplayName
                Validator.AddRule(() => CfuDisplayName,
                    () =>
                        TypeMapper.Mapper.Map<System.ComponentModel.DataAnnotations.ValidationResult, RuleResult>(
                            new EmptyArgumentFormatValidatorDecorator(new DisplayNameFormatValidator()).Validate(
                                CfuDisplayName)));

                //Validator For FirmwareType
                Validator.AddRule(() => FirmwareType,
                    () =>
                        TypeMapper.Mapper.Map<System.ComponentModel.DataAnnotations.ValidationResult, RuleResult>(
                            new FirmwareTypeFormatValidator().Validate(FirmwareType)));

                //Validator For FirmwareVersion
                Validator.AddRule(() => FirmwareVersion,
                    () =>
                        TypeMapper.Mapper.Map<System.ComponentModel.DataAnnotations.ValidationResult, RuleResult>(
                            new VersionFormatValidator().Validate(FirmwareVersion)));

                //Validator For FirmwareDisplayName
                Validator.AddRule(() => FirmwareDisplayName,
                    () =>
                        TypeMapper.Mapper.Map<System.ComponentModel.DataAnnotations.ValidationResult, RuleResult>(
                            new EmptyArgumentFormatValidatorDecorator(new DisplayNameFormatValidator()).Validate(
                                FirmwareDisplayName)));

                //Validator For MedicalLibraryVersion
                Validator.AddRule(() => MedicalLibraryVersion,
                    () =>
                        TypeMapper.Mapper.Map<System.ComponentModel.DataAnnotations.ValidationResult, RuleResult>(
                            new VersionFormatValidator().Validate(MedicalLibraryVersion)));

                //Validator For DataDictionaryVersion
                Validator.AddRule(() => DataDictionaryVersion,
                    () =>
                        TypeMapper.Mapper.Map<System.ComponentModel.DataAnnotations.ValidationResult, RuleResult>(
                            new VersionFormatValidator().Validate(DataDictionaryVersion)));
            }

            /// <summary>
            /// Required by the parser. Setting it immediately runs the CfuTypeFormatValidator rule,
            /// so a bad type is reported when the option is assigned rather than when the action
            /// runs.
            /// </summary>
            [Option("cT", Required = true, HelpText = "Type of CFU.  One of: Cfu, StDfu.")]
            public string CfuType
            {
                get { return _cfuType; }
                set
                {
                    _cfuType = value;

                    RaiseOptionChangedEvent(this, "cT", value);

                    // Must come after the field assignment, because the registered rule reads
                    // CfuType through the getter.
                    Validator.Validate(() => CfuType);
                }
            }

            [Option("cV", Required = true, HelpText = "CFU version. For example: 1.0.0.0")]
            public string CfuVersion
            {
                get { return _cfuVersion; }
                set
                {
                    _cfuVersion = value;

                    RaiseOptionChangedEvent(this, "cV", value);

                    Validator.Validate(() => CfuVersion);
                }
            }

            /// <summary>
            /// Optional; when left null or blank, SetDeviceInformation never calls
            /// SetCfuDisplayName, so the device keeps its current CFU display name.
            /// </summary>
            [Option("cD", Required = false, HelpText = "Cfu display name.")]
            public string CfuDisplayName
            {
                get { return _cfuDisplayName; }
                set
                {
                    _cfuDisplayName = value;

                    RaiseOptionChangedEvent(this, "cD", value);

                    Validator.Validate(() => CfuDisplayName);
                }
            }

            /// <summary>
            /// Checked by FirmwareTypeFormatValidator without the empty-argument wrapper, like the
            /// other required type options.
            /// </summary>
            [Option("fT", Required = true, HelpText = "Type of firmware.  One of: CGM, MTX, VSM_SA.")]
            public string FirmwareType
            {
                get { return _firmwareType; }
                set
                {
                    _firmwareType = value;

                    RaiseOptionChangedEvent(this, "fT", value);

                    Validator.Validate(() => FirmwareType);
                }
            }

            /// <summary>
            /// Uses the same version rule as the CFU, model, medical library and data dictionary
            /// versions.
            /// </summary>
            [Option("fV", Required = true, HelpText = "Firmware version. For example: 1.0.0.0")]
            public string FirmwareVersion
            {
                get { return _firmwareVersion; }
                set
                {
                    _firmwareVersion = value;

                    RaiseOptionChangedEvent(this, "fV", value);

                    Validator.Validate(() => FirmwareVersion);
                }
            }

            /// <summary>
            /// Optional display name; its rule wraps DisplayNameFormatValidator in the
            /// empty-argument decorator, as for the CFU and model display names.
            /// </summary>
            [Option("fD", Required = false, HelpText = "Firmware display name.")]
            public string FirmwareDisplayName
            {
                get { return _firmwareDisplayName; }
                set
                {
                    _firmwareDisplayName = value;

                    RaiseOptionChangedEvent(this, "fD", value);

                    Validator.Validate(() => FirmwareDisplayName);
                }
            }

            /// <summary>
            /// The event is raised under the short name mlV, matching the option name, so listeners
            /// can tell this option apart from the other version options.
            /// </summary>
            [Option("mlV", Required = true, HelpText = "Medical library version. For example: 1.0.0.0")]
            public string MedicalLibraryVersion
            {
                get { return _medicalLibraryVersion; }
                set
                {
                    _medicalLibraryVersion = value;

                    RaiseOptionChangedEvent(this, "mlV", value);

                    Validator.Validate(() => MedicalLibraryVersion);
                }
            }

            /// <summary>
            /// Like every setter here, it validates only this property's rule, so the results
            /// already recorded for other options are not re-evaluated.
            /// </summary>
            [Option("ddV", Required = true, HelpText = "Data dictionary version. For example: 1.0.0.0")]
            public string DataDictionaryVersion
            {
                get { return _dataDictionaryVersion; }
                set
                {
                    _dataDictionaryVersion = value;

                    RaiseOptionChangedEvent(this, "ddV", value);

                    Validator.Validate(() => DataDictionaryVersion);
                }
            }

            /// <summary>
            /// Checked by ModelTypeFormatValidator; the accepted names are those listed in
            /// AllDeviceModels and the help text.
            /// </summary>
            [Option("mT", Required = true, HelpText = "Devcie's model type.  One of: AiO, AiOGluco, AiOLite.")]
            public string ModelType
            {
                get { return _modelType; }
                set
                {
                    _modelType = value;

                    RaiseOptionChangedEvent(this, "mT", value);

                    Validator.Validate(() => ModelType);
                }
            }

            /// <summary>
            /// Model version is written to the device by SetModelVersion, separately from the model
            /// type.
            /// </summary>
            [Option("mV", Required = true, HelpText = "Model version. For example: 1.0.0.0")]
            public string ModelVersion
            {
                get { return _modelVersion; }
                set
                {
                    _modelVersion = value;

                    RaiseOptionChangedEvent(this, "mV", value);

                    Validator.Validate(() => ModelVersion);
                }
            }

            /// <summary>
            /// Optional; a blank value leaves the model display name unchanged on the device.
            /// </summary>
            [Option("mD", Required = false, HelpText = "Model display name.")]
            public string ModelDisplayName
            {
                get { return _modelDisplayName; }
                set
                {
                    _modelDisplayName = value;

                    RaiseOptionChangedEvent(this, "mD", value);

                    Validator.Validate(() => ModelDisplayName);
                }
            }

            /// <summary>
            /// Optional, unlike the other non-display options; its rule wraps
            /// SerialNumberFormatValidator in the empty-argument decorator. The help example is a
            /// 16-digit number.
            /// </summary>
            [Option("sn", Required = false, HelpText = "Serial number. For example: 1234567899876543")]
            public string SerialNumber
            {
                get { return _serialNumber; }
                set
                {
                    _serialNumber = value;

                    RaiseOptionChangedEvent(this, "sn", value);

                    // Runs only the SerialNumber rule, not the whole validator.
                    Validator.Validate(() => SerialNumber);
                }
            }
        }
    }
}
