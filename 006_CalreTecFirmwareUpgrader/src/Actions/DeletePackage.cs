/*
 * Removes a firmware or CFU package folder from a fixed location under the user's roaming
 * application-data directory. Argument validation does the main work: it requires exactly one of
 * firmware type or CFU type, together with its version. It turns them into a type name and version
 * through DeviceInformation and stores the resulting folder path in DirectoryToDelete.
 * PerformAsyncInternal then deletes that folder if it exists and returns its input object.
 */
using System;
using System.Composition;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using CalreTec.Actions;
using CalreTec.FirmwareUpgrader.Types;
using CalreTec.Platforms.Device;
using CommandLine;
using MvvmValidation;

namespace CalreTec.FirmwareUpgrader.Actions
{
    [Serializable]
    [Export(typeof (IArgumentsAction))]
    [ExportMetadata("Name", ActionName)]
    [ExportMetadata("Type", typeof (DeletePackage))]
    public class DeletePackage : ArgumentsActionBase
    {
        private const string ActionName = "Delete Package";

        /// <summary>
        /// Computed during validation rather than parsed from the command line, and excluded from
        /// XML serialization by XmlIgnore.
        /// </summary>
        [XmlIgnore]
        public string DirectoryToDelete { get; private set; }

        /// <summary>
        ///     Gets the action name
        /// </summary>
        public override string Name
        {
            get { return ActionName; }
        }

        /// <summary>
        ///     DeletePackage's ctor.
        /// </summary>
        public DeletePackage()
        {
            ArgumentsStruct = new LocalOptions();

            OnObjectCreated();
        }

        /// <summary>
        /// The directory removed here is the package folder built during validation, which runs
        /// before every perform.
        /// </summary>
        protected override Task<object> PerformAsyncInternal(object Object, CancellationToken token)
        {
            // Directory.Exists returns false for a null path, so nothing is deleted if validation
            // never set one. The true flag removes the folder together with all its contents.
            if (Directory.Exists(DirectoryToDelete))
            {
                Directory.Delete(DirectoryToDelete, true);
            }

            var task = new TaskCompletionSource<object>();
            task.SetResult(Object);
            return task.Task;
        }

        /// <summary>
        /// Turns every argument problem into an invalid RuleResult instead of letting it escape:
        /// the ArgumentExceptions thrown below are caught, and their messages become the result.
        /// </summary>
        protected override async Task<RuleResult> ArgsValidationRule()
        {
            var result = await base.ArgsValidationRule();

            string typeName = null;
            string version = null;

            if (result.IsValid)
            {
                try
                {
                    var versionInformation = new DeviceInformation();

                    var localOptions = (LocalOptions)ArgumentsStruct;

                    // Exactly one of the two types must be given. If both are blank or both are
                    // set, the two tests are equal and the check fails; for example, -fT alone
                    // passes, while -fT together with -cT fails.
                    if (string.IsNullOrWhiteSpace(localOptions.FirmwareType) ==
                        string.IsNullOrWhiteSpace(localOptions.CfuType))
                        throw new ArgumentException("You must to choose Firmware or CFU type.");

                    if (!string.IsNullOrEmpty(localOptions.CfuType))
                    {
                        if (!string.IsNullOrEmpty(localOptions.CfuVersion))
                        {
                            try
                            {
                                // An unsupported type marks the result invalid without leaving
                                // this branch, so the version is still set and the path is still
                                // built afterwards.
                                versionInformation.SetCfu(localOptions.CfuType);
                            }
                            catch (NotSupportedException)
                            {
                                result =
                                    RuleResult.Invalid("Not supported CFU type: " + localOptions.CfuType);
                            }
                            versionInformation.SetCfuVersion(localOptions.CfuVersion);

                            typeName = versionInformation.CfuType.ToString();
                            version = versionInformation.CfuVersion;
                        }
                        else throw new ArgumentException("CFU version is missing.");
                    }
                    else
                    {
                        // A version given without its type is rejected as well, so a stray -cV
                        // next to -fT is reported.
                        if (!string.IsNullOrEmpty(localOptions.CfuVersion))
                            throw new ArgumentException("CFU type is missing.");
                    }

                    if (!string.IsNullOrEmpty(localOptions.FirmwareType))
                    {
                        if (!string.IsNullOrEmpty(localOptions.FirmwareVersion))
                        {
                            try
                            {
                                versionInformation.SetFirmware(localOptions.FirmwareType);
                            }
                            catch (NotSupportedException)
                            {
                                result =
                                    RuleResult.Invalid("Not supported Firmware type: " +
                                                       localOptions.FirmwareType);
                            }
                            versionInformation.SetFirmwareVersion(localOptions.FirmwareVersion);

                            // Because the two types cannot both be set, only one of the two
                            // branches ever assigns typeName and version.
                            typeName = versionInformation.FirmwareType.ToString();
                            version = versionInformation.FirmwareVersion;
                        }
                        else throw new ArgumentException("Firmware version is missing.");
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(localOptions.FirmwareVersion))
                            throw new ArgumentException("Firmware type is missing.");
                    }
                }
                catch (ArgumentException e)
                {
                    result = RuleResult.Invalid(e.Message);
                }

                // Built whenever the base rules passed, even when a check above made the result
                // invalid. The %appdata% variable is expanded so the path points into the current
                // user's profile.
                DirectoryToDelete = Path.Combine(
                        Environment.ExpandEnvironmentVariables(
                            "%appdata%\\CALRETEC Medical\\CALRETEC Firmware Updater\\Firmware"),
                        typeName + "_" +
                        version);
            }
            return result;
        }

        /// <summary>
        /// Options for the DeletePackage verb. None is required by the parser and none validates on
        /// set, because the pairing rules are checked in ArgsValidationRule.
        /// </summary>
        [Verb("DeletePackage")]
        // ReSharper disable once ClassCanBeSealed.Global
        protected class LocalOptions : Options
        {

            private string _cfuType;

            private string _cfuVersion;

            private string _firmwareType;

            private string _firmwareVersion;

            [Option("cT", Required = false,
               HelpText = "Type of CFU.")]
            public string CfuType
            {
                get { return _cfuType; }
                set
                {
                    _cfuType = value;

                    RaiseOptionChangedEvent(this, "cT", value);
                }
            }

            [Option("cV", Required = false,
               HelpText = "CFU version. For example: 1.0.0.0")]
            public string CfuVersion
            {
                get { return _cfuVersion; }
                set
                {
                    _cfuVersion = value;

                    RaiseOptionChangedEvent(this, "cV", value);
                }
            }

            [Option("fT", Required = false,
               HelpText = "Type of firmware.")]
            public string FirmwareType
            {
                get { return _firmwareType; }
                set
                {
                    _firmwareType = value;

                    RaiseOptionChangedEvent(this, "fT", value);
                }
            }

            [Option("fV", Required = false,
                HelpText = "Firmware version. For example: 1.0.0.0")]
            public string FirmwareVersion
            {
                get { return _firmwareVersion; }
                set
                {
                    _firmwareVersion = value;

                    RaiseOptionChangedEvent(this, "fV", value);
                }
            }
        }
    }
}
