/*
 * Writes user-supplied CFU, firmware, medical library, data dictionary and model version values
 * into a device information record, and is exported as an IArgumentsAction. Command-line values
 * arrive in the nested LocalOptions, whose setters raise an option-changed event and re-check that
 * property's format each time they are assigned. ValidateConfigurationVsDevice checks the
 * requested values against a real device in three stages: the model bits of the firmware id, then
 * CFU/firmware suitability, then the argument rules. ValidateDurringProgram repeats the
 * suitability check against VersionInformation and throws on failure. SetDeviceInformation then
 * hands each option to the base class's SetDeviceInformationProperty, one device setter per field.
 */
namespace CalreTec.FirmwareUpgrader.Actions
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Linq.Expressions;
    using System.Threading.Tasks;

    using CalreTec.Actions;
    using CalreTec.FirmwareUpgrader.Actions.Validators;
    using CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators;
    using CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.CFU;
    using CalreTec.FirmwareUpgrader.Actions.Validators.ArgumentsValidators.Firmware;
    using CalreTec.FirmwareUpgrader.Actions.Validators.Device;
    using CalreTec.FirmwareUpgrader.Actions.Validators.Options.Device;
    using CalreTec.FirmwareUpgrader.Types;
    using CalreTec.Platforms;
    using CalreTec.Platforms.Device;
    using CalreTec.Platforms.Device.Validators;
    using CalreTec.Validation;
    using CalreTec.Validation.Formats;

    using CommandLine;

    using MvvmValidation;

    using GLog = Microsoft.Extensions.Logging;
    using ValidationException = MvvmValidation.ValidationException;
    using ValidationResult = System.ComponentModel.DataAnnotations.ValidationResult;

    /// <summary>
    /// The Export and ExportMetadata attributes register the action as an IArgumentsAction, with
    /// Name metadata taken from ActionName and Type metadata set to this class.
    /// </summary>
    [Serializable]
    [System.Composition.Export(typeof(IArgumentsAction))]
    [System.Composition.ExportMetadata("Name", ActionName)]
    [System.Composition.ExportMetadata("Type", typeof(UpdateDeviceInformation))]
    public class UpdateDeviceInformation : DeviceInformationActionBase, IConfigurationVsDeviceValidation
    {
        /// <summary>
        /// Feeds both the Name property and the export metadata, so renaming it changes both at
        /// once.
        /// </summary>
        private const string ActionName = "Update Device Information";

        /// <summary>
        /// Combines CFU and firmware suitability checks. It is shared by
        /// ValidateConfigurationVsDevice (against a supplied device) and ValidateDurringProgram
        /// (against VersionInformation).
        /// </summary>
        private readonly DeviceToConfigurationSuitabilityValidator _deviceToConfigurationSuitabilityValidator;

        public override string Name => ActionName;

        /// <summary>
        /// OnObjectCreated is called last, after ArgumentsValidator, the suitability validator,
        /// ArgumentsStruct and VersionInformation have all been assigned.
        /// </summary>
        public UpdateDeviceInformation()
        {
            this.ArgumentsValidator = ArgumentsValidatorsFactory.GetValidator();
            this._deviceToConfigurationSuitabilityValidator =
                new DeviceToConfigurationSuitabilityValidator(new CfuSuitabilityValidator(), new FirmwareSuitabilityValidator());
            // Every later member casts ArgumentsStruct back to LocalOptions, so it must stay a
            // LocalOptions or those casts throw InvalidCastException.
            this.ArgumentsStruct = new LocalOptions();
            // Starts as a fresh DeviceInformation. ValidateDurringProgram checks the options
            // against whatever this holds when it runs.
            this.VersionInformation = new DeviceInformation();

            this.OnObjectCreated();
        }

        /// <summary>
        /// The CommandLine parser binds this options class to the verb named
        /// "UpdateDeviceInformation".
        /// </summary>
        [Verb(nameof(UpdateDeviceInformation))]
        public class LocalOptions : Options, IHasCfuOptions, IHasOverrideOptions, IHasFirmwareOptions, IHasMedicalSubSysWithDDOptions
        {
            // ReSharper disable once InconsistentNaming
            private const string AllCfus = "Cfu, StDfu.";

            // ReSharper disable once InconsistentNaming
            private const string AllFirmwares = "CGM, MTX, VSM_SA.";

            /// <summary>
            /// Registers one rule per option except ModelVersion. Each rule wraps a format
            /// validator in EmptyArgumentFormatValidatorDecorator and maps the DataAnnotations
            /// ValidationResult to an MvvmValidation RuleResult.
            /// </summary>
            public LocalOptions()
            {
                // The rule lambdas read the property when validation runs, not when the rule is
                // registered, so they always check the latest assigned value.
                this.Validator.AddRule(() => this.CfuType,
                    () =>
                        TypeMapper.Mapper.Map<ValidationResult, RuleResult>(
                            new EmptyArgumentFormatValidatorDecorator(new CfuTypeFormatValidator()).Validate(this.CfuType)));

                this.Validator.AddRule(() => this.CfuVersion,
                    () => TypeMapper.Mapper.Map<ValidationResult, RuleResult>(
                            new EmptyArgumentFormatValidatorDecorator(new VersionFormatValidator()).
                                Validate(this.CfuVersion)));

                this.Validator.AddRule(() => this.CfuDisplayName,
                    () => TypeMapper.Mapper.Map<ValidationResult, RuleResult>(
                            new EmptyArgumentFormatValidatorDecorator(new DisplayNameFormatValidator()).
                                Validate(this.CfuDisplayName)));

                this.Validator.AddRule(() => this.FirmwareType,
                    () => TypeMapper.Mapper.Map<ValidationResult, RuleResult>(
                            new EmptyArgumentFormatValidatorDecorator(new FirmwareTypeFormatValidator()).
                                Validate(this.FirmwareType)));

                this.Validator.AddRule(() => this.FirmwareVersion,
                    () => TypeMapper.Mapper.Map<ValidationResult, RuleResult>(
                            new EmptyArgumentFormatValidatorDecorator(new VersionFormatValidator()).Validate(
                                this.FirmwareVersion)));

                this.Validator.AddRule(() => this.FirmwareDisplayName,
                    () => TypeMapper.Mapper.Map<ValidationResult, RuleResult>(
                            new EmptyArgumentFormatValidatorDecorator(new DisplayNameFormatValidator()).
                                Validate(this.FirmwareDisplayName)));

                this.Validator.AddRule(() => this.MedicalLibraryVersion,
                    () => TypeMapper.Mapper.Map<ValidationResult, RuleResult>(
                            new EmptyArgumentFormatValidatorDecorator(new VersionFormatValidator()).
                                Validate(this.MedicalLibraryVersion)));

                this.Validator.AddRule(() => this.DataDictionaryVersion,
                    () => TypeMapper.Mapper.Map<ValidationResult, RuleResult>(
                            new EmptyArgumentFormatValidatorDecorator(new VersionFormatValidator()).
                                Validate(this.DataDictionaryVersion)));

                // Override is kept as a string and only its format is checked here. It is never
                // written to the device in SetDeviceInformation.
                this.Validator.AddRule(() => this.Override,
                    () => TypeMapper.Mapper.Map<ValidationResult, RuleResult>(
                            new EmptyArgumentFormatValidatorDecorator(new BooleanFormatValidator()).
                                Validate(this.Override)));
            }            

            /// <summary>
            /// This option is not required. Its help text lists the accepted values from the
            /// AllCfus constant.
            /// </summary>
            [Option(
                "cT",
                Required = false,
                HelpText = "Type of CFU.  One of: " + AllCfus)]
            public string CfuType
            {
                get => this._cfuType;
                // Assignment order matters: the field is stored first because the rule reads the
                // property back. The change event carries the short option name, and validation
                // runs on every assignment, including the parser's.
                set
                {
                    this._cfuType = value;
                    this.RaiseOptionChangedEvent(this, "cT", value);
                    this.Validator.Validate(() => this.CfuType);
                }
            }

            [Option(
                "cV",
                Required = false,
                HelpText = "CFU version. For example: 1.0.0.0")]
            public string CfuVersion
            {
                get => this._cfuVersion;
                set
                {
                    this._cfuVersion = value;
                    this.RaiseOptionChangedEvent(this, "cV", value);
                    this.Validator.Validate(() => this.CfuVersion);
                }
            }

            [Option(
                "cD",
                Required = false,
                HelpText = "Cfu display name.")]
            public string CfuDisplayName
            {
                get => this._cfuDisplayName;
                set
                {
                    this._cfuDisplayName = value;
                    this.RaiseOptionChangedEvent(this, "cD", value);
                    this.Validator.Validate(() => this.CfuDisplayName);
                }
            }

            /// <summary>
            /// Required. ValidateConfigurationVsDevice also uses it to look up the firmware id
            /// whose model bits are compared with the device.
            /// </summary>
            [Option(
                "fT",
                Required = true,
                HelpText = "Type of firmware.  One of: " + AllFirmwares)]
            public string FirmwareType
            {
                get => this._firmwareType;
                set
                {
                    this._firmwareType = value;
                    this.RaiseOptionChangedEvent(this, "fT", value);
                    this.Validator.Validate(() => this.FirmwareType);
                }
            }

            [Option(
                "fV",
                Required = true,
                HelpText = "Firmware version. For example: 1.0.0.0")]
            public string FirmwareVersion
            {
                get => this._firmwareVersion;
                set
                {
                    this._firmwareVersion = value;
                    this.RaiseOptionChangedEvent(this, "fV", value);
                    this.Validator.Validate(() => this.FirmwareVersion);
                }
            }

            [Option(
                "fD",
                Required = false,
                HelpText = "Firmware display name.")]
            public string FirmwareDisplayName
            {
                get => this._firmwareDisplayName;
                set
                {
                    this._firmwareDisplayName = value;
                    this.RaiseOptionChangedEvent(this, "fD", value);
                    this.Validator.Validate(() => this.FirmwareDisplayName);
                }
            }

            [Option(
                "mlV",
                Required = false,
                HelpText = "Medical library version. For example: 1.0.0.0")]
            public string MedicalLibraryVersion
            {
                get => this._medicalLibraryVersion;
                set
                {
                    this._medicalLibraryVersion = value;
                    this.RaiseOptionChangedEvent(this, "mlV", value);
                    this.Validator.Validate(() => this.MedicalLibraryVersion);
                }
            }

            /// <summary>
            /// Required, like the firmware type and version. The other version and name options may
            /// be left unset.
            /// </summary>
            [Option(
                "ddV",
                Required = true,
                HelpText = "Data dictionary version. For example: 1.0.0.0")]
            public string DataDictionaryVersion
            {
                get => this._dataDictionaryVersion;
                set
                {
                    this._dataDictionaryVersion = value;
                    this.RaiseOptionChangedEvent(this, "ddV", value);
                    this.Validator.Validate(() => this.DataDictionaryVersion);
                }
            }

            [Option(
                "ov",
                Required = false,
                HelpText = "Override device information: TRUE or FALSE")]
            public string Override
            {
                get => this._override;
                set
                {
                    this._override = value;
                    this.RaiseOptionChangedEvent(this, "ov", value);
                    this.Validator.Validate(() => this.Override);
                }
            }

            /// <summary>
            /// This value is written to the device in SetDeviceInformation.
            /// </summary>
            [Option(
                "mV",
                Required = false,
                HelpText = "Model version. For example: 1.0.0.0")]
            public string ModelVersion
            {
                get => this._modelVersion;
                set
                {
                    this._modelVersion = value;
                    this.RaiseOptionChangedEvent(this, "mV", value);
                    this.Validator.Validate(() => this.ModelVersion);
                }
            }

            /// <summary>
            /// The backing fields stay null until the parser or a caller assigns the matching
            /// option.
            /// </summary>
            private string _cfuDisplayName;
            private string _cfuType;
            private string _cfuVersion;
            private string _dataDictionaryVersion;
            private string _firmwareDisplayName;
            private string _firmwareType;
            private string _firmwareVersion;
            private string _medicalLibraryVersion;
            private string _modelVersion;
            private string _override;
        }
        
        /// <summary>
        /// Returns the first failure among the three stages. The model check fails with the
        /// firmware type string itself as the message; the suitability check fails with the
        /// validator's ErrorMessage; otherwise the argument rule result is returned.
        /// </summary>
        public async Task<RuleResult> ValidateConfigurationVsDevice(IDeviceInformation deviceInformation)
        {
            var firmwareType = ((LocalOptions)this.ArgumentsStruct).FirmwareType;
            // Keeps only the top nibble of the 16-bit firmware id as the model. For example, Id
            // 0x2345 gives 0x2000. A type with no attribute falls back to 0 through ?. and ??.
            var modelFromPackageInfo = (CalreTecFirmware.GetAttribute(firmwareType)?.Id ?? 0) & 0xF000;
            var modelFromDeviceInfo = deviceInformation.FirmwareId & 0xF000;

            // Example: a package id of 0x2345 and a device FirmwareId of 0x2101 both mask to
            // 0x2000 and pass. A device id of 0x3101 masks to 0x3000 and fails. An unknown
            // firmware type (model 0) matches only devices whose top nibble is 0.
            if (modelFromPackageInfo != modelFromDeviceInfo)
            {
                return RuleResult.Invalid(firmwareType);
            }

            // The suitability validator checks the LocalOptions against the device passed in, not
            // against VersionInformation.
            ValidationResult suitabilityResult =
                this._deviceToConfigurationSuitabilityValidator.Validate(
                    (LocalOptions)this.ArgumentsStruct,
                    deviceInformation);

            if (suitabilityResult != ValidationResult.Success)
            {
                return RuleResult.Invalid(suitabilityResult.ErrorMessage);
            }
            // Calls the override below, so the base rules and the factory ArgumentsValidator both
            // apply.
            return await this.ArgsValidationRule();
        }        

        /// <summary>
        /// Failure is signalled by throwing MvvmValidation's ValidationException with the
        /// validator's message, not by returning a result.
        /// </summary>
        protected override void ValidateDurringProgram()
        {
            var validationResult = this._deviceToConfigurationSuitabilityValidator.Validate((LocalOptions)this.ArgumentsStruct, this.VersionInformation);
            if (validationResult != ValidationResult.Success)
            {
                throw new ValidationException(validationResult.ErrorMessage);
            }
        }

        /// <summary>
        /// Each call passes an option value together with a deferred setter. A setter runs only if
        /// SetDeviceInformationProperty invokes it, and it re-reads ArgumentsStruct at that moment.
        /// </summary>
        protected override void SetDeviceInformation(IDeviceInformation deviceInformation)
        {
            this.SetDeviceInformationProperty(((LocalOptions)this.ArgumentsStruct).CfuType, () => deviceInformation.SetCfu(((LocalOptions)this.ArgumentsStruct).CfuType));
            this.SetDeviceInformationProperty(((LocalOptions)this.ArgumentsStruct).CfuVersion, () => deviceInformation.SetCfuVersion(((LocalOptions)this.ArgumentsStruct).CfuVersion));
            this.SetDeviceInformationProperty(((LocalOptions)this.ArgumentsStruct).CfuDisplayName, () => deviceInformation.SetCfuDisplayName(((LocalOptions)this.ArgumentsStruct).CfuDisplayName));
            this.SetDeviceInformationProperty(((LocalOptions)this.ArgumentsStruct).FirmwareType, () => deviceInformation.SetFirmware(((LocalOptions)this.ArgumentsStruct).FirmwareType));
            this.SetDeviceInformationProperty(((LocalOptions)this.ArgumentsStruct).FirmwareVersion, () => deviceInformation.SetFirmwareVersion(((LocalOptions)this.ArgumentsStruct).FirmwareVersion));
            this.SetDeviceInformationProperty(((LocalOptions)this.ArgumentsStruct).FirmwareDisplayName, () => deviceInformation.SetFirmwareDisplayName(((LocalOptions)this.ArgumentsStruct).FirmwareDisplayName));
            this.SetDeviceInformationProperty(((LocalOptions)this.ArgumentsStruct).MedicalLibraryVersion, () => deviceInformation.SetMedicalLibraryVersion(((LocalOptions)this.ArgumentsStruct).MedicalLibraryVersion));
            this.SetDeviceInformationProperty(((LocalOptions)this.ArgumentsStruct).DataDictionaryVersion, () => deviceInformation.SetDataDictionaryVersion(((LocalOptions)this.ArgumentsStruct).DataDictionaryVersion));
            this.SetDeviceInformationProperty(((LocalOptions)this.ArgumentsStruct).ModelVersion, () => deviceInformation.SetModelVersion(((LocalOptions)this.ArgumentsStruct).ModelVersion));
        }


        /// <summary>
        /// The factory ArgumentsValidator runs only when the base rule passes. Otherwise the base
        /// failure is returned unchanged.
        /// </summary>
        protected override async Task<RuleResult> ArgsValidationRule()
        {
            RuleResult result = await base.ArgsValidationRule();

            if (result.IsValid)
            {
                // The cast to Options sets the static type of the argument passed to Validate; the
                // result is then mapped to a RuleResult.
                return TypeMapper.Mapper.Map<ValidationResult, RuleResult>(this.ArgumentsValidator.Validate((Options)(LocalOptions)this.ArgumentsStruct));
            }

            return result;
        }
    }
}
