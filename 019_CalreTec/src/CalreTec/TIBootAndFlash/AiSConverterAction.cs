using CalreTec.Actions;
using CalreTec.Extensions;
using CalreTec.IO.Ports;
using CommandLine;
using System;
using System.Composition;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace CalreTec.TIBootAndFlash
{
    /// <summary>
    /// Action that converts a COFF output file to an AIS binary file using the secure AiS generator.
    /// </summary>
    [Serializable]
    [ExportAttribute(typeof(IArgumentsAction))]
    [ExportMetadata("Name", ActionName)]
    [ExportMetadata("Type", typeof(AiSConverterAction))]
    public class AiSConverterAction : ArgumentsActionBase
    {
        /// <summary>
        /// Action name
        /// </summary>
        private const string ActionName = "AiS Converter";

        /// <summary>
        /// Must match the "Name" export metadata, so it returns the same constant.
        /// </summary>
        public override string Name
        {
            get { return ActionName; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public AiSConverterAction()
        {
            // The options object must exist before OnObjectCreated runs, since later code casts
            // ArgumentsStruct to LocalOptions.
            ArgumentsStruct = new LocalOptions();
            //Run extend procedure
            OnObjectCreated();
        }

        /// <summary>
        /// Builds the converter settings from the options and runs the generator. Object is used
        /// only when no input file option is set, and then it must be a string path; null or any
        /// other type throws NotSupportedException. Returns whatever StartAsync yields, which
        /// becomes the result of this step.
        /// </summary>
        protected override async Task<object> PerformAsyncInternal(object Object, System.Threading.CancellationToken token)
        {
            //Create converter class
            var converter = new AISConverter();
            //Get local options
            var opt = (LocalOptions)ArgumentsStruct;
            //Save secure exe file name
            converter.SecureHexAisExeFileName = opt.SecureHexAISFileName;
            //Save configuration initialization file name
            converter.SecureHexAisIniFileName = opt.IniFileName;

            //In case usage of dynamic generated or stored CEK
            if (!string.IsNullOrWhiteSpace(opt.CEKFileName))
            {
                //Use happened CekFileName parameter
                converter.CekFileName = opt.CEKFileName;
                //If the CEK file name doesn't contain a path
                if (Path.GetFileName(opt.CEKFileName) == opt.CEKFileName)
                {
                    // Only a bare file name is resolved here; a name with any path part is passed
                    // on as given. With a bare name, CEKFileOpt must be WorkingDir or TempDir,
                    // otherwise the step throws; for example "key.bin" with TempDir becomes the
                    // temp folder path plus "key.bin".
                    if (opt.CEKFileOpt == LocalOptions.WorkingDirOption)
                        converter.CekFileName = Path.Combine(WorkingDir, opt.CEKFileName);
                    else if (opt.CEKFileOpt == LocalOptions.TempDirOption)
                        converter.CekFileName = Path.Combine(Path.GetTempPath(), opt.CEKFileName);
                    else
                        throw new NotSupportedException($"Not supported option for CekFileOpt: {opt.CEKFileOpt}");
                }
                //Save CekFile encrypted option
                converter.IsCekEncrypted = opt.CEKOpt != LocalOptions.CekPlaintOption;
                //If extra action was executed before and AES storage was happened and CEK plaint is expected
                if (SequentiallyInjectedObjects.ContainsKey("AES") && !converter.IsCekEncrypted)
                {
                    //Decrypt CEK with AES key and save plaint key
                    converter.CekFileName = DecryptAesKeyAndSave((string)converter.CekFileName);
                }

            }
            //If we didn't get name for output file
            if (string.IsNullOrEmpty(opt.OutputFileName))
            {
                //Create working directory
                CreateWorkingDirIfNotExist();
                //Save output bin file full name
                converter.BinFileName = Path.Combine(WorkingDir, Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + ".bin");
            }
            else
            {
                //Save output bin file full name
                converter.BinFileName = opt.OutputFileName;
            }

            //Assign custom UblSysConfigPatch[optional]
            converter.UblSysConfigPatch = opt.UblSysConfigPatch;
            //Assign custom UblPatchData[optional]
            converter.UblPatchData = opt.UblPatchData;


            //If we didn't get name for input file
            if (string.IsNullOrEmpty(opt.InputFileName))
            {
                //Check input parameter
                if (Object != null)
                {
                    //Get from input parameter
                    if (Object is string s)
                        converter.OutFileName = s;
                    else
                        throw new NotSupportedException("Not supported Object's type.");
                }
                else
                    throw new NotSupportedException("Not supported Object's type.");
            }
            else
            {
                // An explicit input option takes priority over the object passed in from the
                // previous step.
                converter.OutFileName = opt.InputFileName;
            }
            //Start execution
            //Return result bin file name
            return await converter.StartAsync(token);
        }

        /// <summary>
        /// Besides checking, this rule rewrites the path options with environment variables
        /// expanded. PerformAsyncInternal then sees the expanded values, but only if validation ran
        /// first.
        /// </summary>
        protected override async Task<MvvmValidation.RuleResult> ArgsValidationRule()
        {
            // Base rules run first, and any failure there is returned before local checks begin.
            var result = await base.ArgsValidationRule();
            //Check base validation rule
            if (!result.IsValid)
                return result;

            // From here on the checks return at the first failure, so the message names only that
            // one problem.
            var local = (LocalOptions)ArgumentsStruct;
            //start own verification

            //Try expand environment variable for exe file.
            try
            {
                // ExpandEnvironmentVariables throws on null, so each expansion is wrapped; an
                // unset option stays null and is left to the checks below. For example
                // "%TEMP%\gen.exe" becomes the full temp folder path plus "gen.exe".
                local.SecureHexAISFileName = Environment.ExpandEnvironmentVariables(local.SecureHexAISFileName);
            }
            catch (Exception) { }
            //Try expand environment variable for ini file
            try
            {
                // Same expansion for the ini path; a null value is kept.
                local.IniFileName = Environment.ExpandEnvironmentVariables(local.IniFileName);
            }
            catch (Exception) { }
            //Try expand environment variable bin file
            try
            {
                // A null output name is kept, and the step later picks a random .bin name in the
                // working directory.
                local.OutputFileName = Environment.ExpandEnvironmentVariables(local.OutputFileName);
            }
            catch (Exception) { }
            //Try expand environment variable out file
            try
            {
                // A null input name is kept, and the step later takes the input from the object
                // passed in.
                local.InputFileName = Environment.ExpandEnvironmentVariables(local.InputFileName);
            }
            catch (Exception) { }
            //Try expand environment variable for UBL_sysConfigPatch.out file
            try
            {
                // The optional patch paths are expanded the same way before their pair check.
                local.UblSysConfigPatch = Environment.ExpandEnvironmentVariables(local.UblSysConfigPatch);
            }
            catch (Exception) { }
            //Try expand environment variable for UBL_patchData.out file
            try
            {
                local.UblPatchData = Environment.ExpandEnvironmentVariables(local.UblPatchData);
            }
            catch (Exception) { }
            //Try expand environment variable for CEKFile
            try
            {
                // The CEK name is expanded before its bare-name test, so a variable holding a
                // folder turns it into a full path that no longer needs CekFileOpt.
                local.CEKFileName = Environment.ExpandEnvironmentVariables(local.CEKFileName);
            }
            catch (Exception) { }




            //Check whether secure exe file exists
            if (!File.Exists(local.SecureHexAISFileName))
                return MvvmValidation.RuleResult.Invalid($"{local.SecureHexAISFileName} doesn't exists");
            //Check whether exe file extension is correct
            if (!Path.GetExtension(local.SecureHexAISFileName).Equals(".exe", StringComparison.InvariantCultureIgnoreCase))
                return MvvmValidation.RuleResult.Invalid($"{local.SecureHexAISFileName} bad file type, should be executable");
            //Check whether ini exists
            if (!File.Exists(local.IniFileName))
                return MvvmValidation.RuleResult.Invalid($"{local.IniFileName} doesn't exists");
            //Check whether ini file extension is correct
            if (!Path.GetExtension(local.IniFileName).Equals(".ini", StringComparison.InvariantCultureIgnoreCase))
                return MvvmValidation.RuleResult.Invalid($"{local.IniFileName} bad file type, should be *.ini file");

            //Validate output file name if exists
            if (!string.IsNullOrEmpty(local.OutputFileName))
            {
                //Check whether file name is not correct
                if (string.IsNullOrEmpty(Path.GetFileName(local.OutputFileName)))
                    return MvvmValidation.RuleResult.Invalid($"{local.OutputFileName} bad file name");

                //Check whether output file extension is correct
                if (!Path.GetExtension(local.OutputFileName).Equals(".bin", StringComparison.InvariantCultureIgnoreCase))
                    return MvvmValidation.RuleResult.Invalid($"{local.OutputFileName} bad file type, should be *.bin file");
            }
            //Validate input file name if exists
            if (!string.IsNullOrEmpty(local.InputFileName))
            {
                //Check whether file exists
                if (!File.Exists( local.InputFileName))
                    return MvvmValidation.RuleResult.Invalid($"{local.InputFileName} doesn't exists");
                //Check whether barusbboot out file extension is correct
                if (!Path.GetExtension(local.InputFileName).Equals(".out", StringComparison.InvariantCultureIgnoreCase))
                    return MvvmValidation.RuleResult.Invalid($"{local.InputFileName} bad file type, should be COFF file (*.out)");
            }
            //If UblSysConfigPatch exists
            if (!string.IsNullOrEmpty(local.UblSysConfigPatch))
            {
                //If also exists UblPatchData
                if (!string.IsNullOrEmpty(local.UblPatchData))
                {
                    //Check whether UblSysConfigPatch file exists
                    if (!File.Exists(local.UblSysConfigPatch))
                        return MvvmValidation.RuleResult.Invalid($"{local.UblSysConfigPatch} doesn't exists");
                    //Check whether UblPatchData file exists
                    if (!File.Exists(local.UblPatchData))
                        return MvvmValidation.RuleResult.Invalid($"{local.UblPatchData} doesn't exists");

                    //Check whether UblSysConfigPatch out file extension is correct
                    if (!Path.GetExtension(local.UblSysConfigPatch).Equals(".out", StringComparison.InvariantCultureIgnoreCase))
                        return MvvmValidation.RuleResult.Invalid($"{local.UblSysConfigPatch} bad file type, should be COFF file (*.out)");
                    //Check whether UblPatchData out file extension is correct
                    if (!Path.GetExtension(local.UblPatchData).Equals(".out", StringComparison.InvariantCultureIgnoreCase))
                        return MvvmValidation.RuleResult.Invalid($"{local.UblPatchData} bad file type, should be COFF file (*.out)");
                }
                else
                {
                    // The two patch files are accepted only as a pair; giving exactly one is
                    // rejected in either order.
                    return MvvmValidation.RuleResult.Invalid($"\"{nameof(local.UblSysConfigPatch)}\" option is not valid without \"{nameof(local.UblPatchData)}\" option");
                }
            }
            else
            {
                //If UblPatchData exists 
                if (!string.IsNullOrEmpty(local.UblPatchData))
                    return MvvmValidation.RuleResult.Invalid($"\"{nameof(local.UblPatchData)}\" option is not valid without \"{nameof(local.UblSysConfigPatch)}\" option");
            }

            //If Cek file
            if (!string.IsNullOrEmpty(local.CEKFileName))
            {
                //Check obligatory CekOpt definition
                if (!string.IsNullOrEmpty(local.CEKOpt))
                {
                    // Comparison is ordinal and case sensitive, so "encrypted" or "plaint" in
                    // lower case is rejected.
                    if (local.CEKOpt != LocalOptions.CekEncryptedOption && local.CEKOpt != LocalOptions.CekPlaintOption)
                        return MvvmValidation.RuleResult.Invalid("CekOpt is wrong usage");
                }
                else
                    return MvvmValidation.RuleResult.Invalid("CekOpt cannot be empty is wrong usage");

                //Check CekFileOpt definition
                var isCekOpt = false;
                // CekFileOpt is optional; when it is absent, the CEK name must point to an
                // existing file.
                if (!string.IsNullOrEmpty(local.CEKFileOpt))
                {
                    //Check CekFileOpt
                    if (local.CEKFileOpt != LocalOptions.WorkingDirOption && local.CEKFileOpt != LocalOptions.TempDirOption)
                        return MvvmValidation.RuleResult.Invalid("CekFileOpt is wrong usage");
                    // With a folder option the file is searched at run time in the working or temp
                    // folder, so its existence is not checked here and validation ends at once.
                    // The CEK checks come last, so no other check is skipped.
                    isCekOpt = true;
                }
                //If options is relative file names and will be search in working or temp folder.
                if (isCekOpt)
                {
                    //if CekFileOpt specifed CekFileName should be file name only.
                    if (Path.GetFileName(local.CEKFileName) != local.CEKFileName)
                        return MvvmValidation.RuleResult.Invalid("For selected CekFileOpt CEK file name can be only file name without the path");
                    //Aprove.
                    return MvvmValidation.RuleResult.Valid();
                }
                //Check whether CEK file exists
                if (!File.Exists(local.CEKFileName))
                    return MvvmValidation.RuleResult.Invalid($"{local.CEKFileName} doesn't exists");
            }
            else
            {
                //Check CekOpt parameter if CekFile not specified
                if (!string.IsNullOrEmpty(local.CEKOpt))
                    MvvmValidation.RuleResult.Invalid("The CekOpt is not valid without the CEK file");
                //Check CekFileOpt parameter if CekFile not specified
                if (!string.IsNullOrEmpty(local.CEKFileOpt))
                    MvvmValidation.RuleResult.Invalid("The CekFileOpt is not valid without the CEK file");
            }

            //Validation aprove.
            return MvvmValidation.RuleResult.Valid();
        }

        /// <summary>
        /// Needs an earlier step to have stored an object under the "AES" key whose value is a key
        /// and IV tuple. It reads the whole file, decrypts it in CBC mode and returns the text as a
        /// SecureString, which replaces the file name in CekFileName. A wrong key or a missing file
        /// throws and stops the step.
        /// </summary>
        private System.Security.SecureString DecryptAesKeyAndSave(
            string cekFileName)
        {
            //Get key and IV from value
            var keyAndIv = (Tuple<byte[], byte[]>)SequentiallyInjectedObjects["AES"].Get("840a291b-dbd7-4419-a13f-81c385b19020");
            //Read encrypted cek
            var encryptedData = File.ReadAllBytes(cekFileName);
            //Decrypt it
            var rawData = Cryptography.AesEncryptor.DecryptWithSignSha512(encryptedData, keyAndIv.Item1, keyAndIv.Item2, System.Security.Cryptography.CipherMode.CBC);
            //Convert to secure string
            // The plain key is returned only in memory and never written back to disk here.
            return System.Text.Encoding.UTF8.GetString(rawData).ConvertToSecureString();
        }

        /// <summary>
        /// The verb name is the class name of the action, so the command line must use
        /// "AiSConverterAction".
        /// </summary>
        [Verb(nameof(AiSConverterAction))]
        public class LocalOptions : ArgumentsActionBase.Options
        {
            /// <summary>
            /// These values are compared exactly against CEKFileOpt in both validation and
            /// execution; changing one changes the accepted command line text.
            /// </summary>
            public const string WorkingDirOption = "WorkingDir";
            public const string TempDirOption = "TempDir";

            /// <summary>
            /// Any CEKOpt other than Plaint counts as encrypted at run time, while validation
            /// accepts only these two values.
            /// </summary>
            public const string CekEncryptedOption = "Encrypted";
            public const string CekPlaintOption = "Plaint";

            #region FiledPropertyStorages
            private string _secureHexAISFileName;
            private string _iniFileName;
            private string _outputFileName;
            private string _inputFileName;
            private string _ublSysConfigPatch;
            private string _ublPatchData;
            private string _cekFileName;
            private string _cekOpt;
            private string _cekFileOpt;
            #endregion FiledPropertyStorages
            #region PropertyNameDictionary
            /// <summary>
            /// These names are passed to the property change events, so bindings depend on them
            /// matching the property names.
            /// </summary>
            public const string SecureHexAISFileNamePropertyName = nameof(SecureHexAISFileName);
            public const string IniFileNamePropertyName = nameof(IniFileName);
            public const string OutputFileNamePropertyName = nameof(OutputFileName);
            public const string InputFileNamePropertyName = nameof(InputFileName);
            public const string UblSysConfigPatchPropertyName = nameof(UblSysConfigPatch);
            public const string UblPatchDataPropertyName = "UblPatchData ";
            public const string CEKFileNamePropertyName = "CEKFileName ";
            public const string CEKOptPropertyName = nameof(CEKOpt);
            public const string CEKFileOptPropertyName = nameof(CEKFileOpt);
            #endregion PropertyNameDictionary

            /// <summary>
            /// Location of secure AISGen.exe
            /// </summary>
            [Option("exe", Required = true, HelpText = "Location of secure AiS generator executable")]
            public string SecureHexAISFileName
            {
                // Each setter does nothing when the value is unchanged, so assigning the same
                // value raises no events.
                get => _secureHexAISFileName;
                set
                {
                    if (_secureHexAISFileName != value)
                    {
                        // Order of events: changing, then store, then the option change with its
                        // command line name, then changed, so listeners of the later events see
                        // the new value.
                        RaisePropertyChanging(SecureHexAISFileNamePropertyName);
                        _secureHexAISFileName = value;
                        // The string passed here must equal the Option attribute name, so the
                        // option change can be traced back to the command line.
                        RaiseOptionChangedEvent(this, "exe", value);
                        RaisePropertyChanged(SecureHexAISFileNamePropertyName);
                    }
                }
            }
            /// <summary>
            /// Location of initialization file
            /// </summary>
            [Option("ini", Required = true, HelpText = "Location of initialization file")]
            public string IniFileName
            {
                get => _iniFileName;
                set
                {
                    if (_iniFileName != value)
                    {
                        RaisePropertyChanging(IniFileNamePropertyName);
                        _iniFileName = value;
                        RaiseOptionChangedEvent(this, "ini", value);
                        RaisePropertyChanged(IniFileNamePropertyName);
                    }
                }
            }
            /// <summary>
            /// Output file name
            /// </summary>
            [Option("out", Required = false, HelpText = "Output file name")]
            public string OutputFileName
            {
                get => _outputFileName;
                set
                {
                    if (_outputFileName != value)
                    {
                        RaisePropertyChanging(OutputFileNamePropertyName);
                        _outputFileName = value;
                        RaiseOptionChangedEvent(this, "out", value);
                        RaisePropertyChanged(OutputFileNamePropertyName);
                    }
                }
            }
            /// <summary>
            /// Input file name
            /// </summary>
            [Option("in", Required = false, HelpText = "Input file name")]
            public string InputFileName
            {
                get => _inputFileName;
                set
                {
                    if (_inputFileName != value)
                    {
                        RaisePropertyChanging(InputFileNamePropertyName);
                        _inputFileName = value;
                        RaiseOptionChangedEvent(this, "in", value);
                        RaisePropertyChanged(InputFileNamePropertyName);
                    }
                }
            }
            /// <summary>
            /// Custom UBL_sysConfigPatch.out file location[optional]
            /// </summary>
            [Option("uscp", Required = false, HelpText = "Path to \"UBL_sysConfigPatch.out\" file ")]
            public string UblSysConfigPatch
            {
                get => _ublSysConfigPatch;
                set
                {
                    if (_ublSysConfigPatch != value)
                    {
                        _ublSysConfigPatch = value;
                        // Raises the change with "uscp", which must stay in step with the Option
                        // attribute above.
                        RaiseOptionChangedEvent(this, "uscp", value);
                        RaisePropertyChanged(UblSysConfigPatchPropertyName);
                    }
                }
            }
            /// <summary>
            /// Custom UBL_patchData.out file locatioon [optional]
            /// </summary>
            [Option("upd", Required = false, HelpText = "Path to \"UBL_patchData.out file\" ")]
            public string UblPatchData
            {
                get => _ublPatchData;
                set
                {
                    if (_ublPatchData != value)
                    {
                        _ublPatchData = value;
                        RaiseOptionChangedEvent(this, "upd", value);
                        RaisePropertyChanged(nameof(UblPatchData));
                    }
                }
            }
            /// <summary>
            /// Cek file name. The CEK file can be local(path and file name strait to the CEK file) or file only name. In that case "CekFileOpt" option shall be defined as "WorkingDir" or "TempDir"
            /// </summary>
            [Option("cek", Required = false, HelpText = "Path to CEK or encrypted CEK file")]
            public string CEKFileName
            {
                get => _cekFileName;
                set
                {
                    if (_cekFileName != value)
                    {
                        _cekFileName = value;
                        // Raises the change with "cek", the command line name of this option.
                        RaiseOptionChangedEvent(this, "cek", value);
                        RaisePropertyChanged(nameof(CEKFileName));
                    }
                }
            }
            /// <summary>
            /// Cek file could be encrypted or Plaint file. Default setting is encreypted
            /// </summary>
            [Option("cekOpt", Required = false, HelpText = "Could be: Encrypted or Plaint.")]
            public string CEKOpt
            {
                get => _cekOpt;
                set
                {
                    if (_cekOpt != value)
                    {
                        _cekOpt = value;
                        RaiseOptionChangedEvent(this, "cekOpt", value);
                        RaisePropertyChanged(CEKOptPropertyName);
                    }
                }
            }
            /// <summary>
            /// The CEK could be located in two places: WorkingDir or TempDir
            /// </summary>
            [Option("cekFileOpt", Required = false, HelpText = "Could be: WorkingDir or TempDir.")]
            public string CEKFileOpt
            {
                get => _cekFileOpt;
                set
                {
                    if (_cekFileOpt != value)
                    {
                        _cekFileOpt = value;
                        RaiseOptionChangedEvent(this, "cekFileOpt", value);
                        RaisePropertyChanged(CEKFileOptPropertyName);
                    }
                }
            }
        }
    }
}
