/*
 * Converts an input boot image made of 32-bit opcode words into an output image whose section
 * payloads are replaced by the output of an external generator executable. PerformAsyncInternal
 * runs the steps in order. GetSections parses the section records and the closing entry point,
 * CreatSectionFiles writes each payload to a temporary folder, CreatEncryptedCarraysFiles runs the
 * executable once per file, GetSectionsAfterEncryptionSections reads the results back, and
 * CreatOutputFile writes the new image. Sections pass between these steps as arrays matched by
 * index, and the entry point is kept in an instance field from parsing until writing.
 * ArgsValidationRule expands environment variables in the options and checks the files and their
 * extensions before a run.
 */
using MvvmValidation;
using System;
using System.Composition;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CommandLine;
using CalreTec.Actions;
using GalaSoft.MvvmLight;

namespace CalreTec.TIBootAndFlash
{
    /// <summary>
    /// Exported through System.Composition as an IArgumentsAction, with Name and Type metadata for
    /// lookup; the Name metadata matches ActionName.
    /// </summary>
    [Serializable]
    [Export(typeof(IArgumentsAction))]
    [ExportMetadata("Name", "AiS load module generator")]
    [ExportMetadata("Type", typeof(AiSLoadModuleGeneratorAction))]
    public class AiSLoadModuleGeneratorAction : ArgumentsActionBase
    {
        private const string ActionName = "AiS load module generator";
        /// <summary>
        /// Opcode words are compared against input words and written with BitConverter, so they use
        /// the host's byte order; MagicNumber is only written, never checked on input.
        /// </summary>
        private const int MagicNumber = 0x41504954;
        private const int SectionLoad = 0x58535901;
        private const int JumpAndClose = 0x58535906;

        /// <summary>
        /// Set by GetSections from the word after JumpAndClose and written out by CreatOutputFile,
        /// so parsing must finish before the output is written; every run on the same instance
        /// shares it.
        /// </summary>
        private int _entryPoint;

        public override string Name
        {
            get { return ActionName; }
        }

        /// <summary>
        /// PerformAsyncInternal and ArgsValidationRule cast ArgumentsStruct back to LocalOptions,
        /// so it must hold that type.
        /// </summary>
        public AiSLoadModuleGeneratorAction()
        {
            ArgumentsStruct = new LocalOptions();
            OnObjectCreated();
        }

        /// <summary>
        /// Command-line options for the verb. Each setter returns early when the value is
        /// unchanged. Otherwise it raises PropertyChanging, stores the value, reports the change
        /// under its command-line option name, and raises PropertyChanged. Assigning the same
        /// string, as ArgsValidationRule does when expansion changes nothing, raises no events.
        /// </summary>
        [VerbAttribute("AiSLoadModuleGeneratorAction")]
        public class LocalOptions : Options
        {
            public const string LoadModGenPropertyName = "LoadModGen";
            public const string IniFileNamePropertyName = "IniFileName";
            public const string OutputFileNamePropertyName = "OutputFileName";
            public const string InputFileNamePropertyName = "InputFileName";
            private string _iniFileName;
            private string _inputFileName;
            private string _loadModGen;
            private string _outputFileName;

            /// <summary>
            /// Required; it must exist with an .exe extension, and CreatEncryptedCarraysFiles
            /// starts it once per section.
            /// </summary>
            [OptionAttribute("exe", Required = true, HelpText = "Location of secure AiS generator executable")]
            public string LoadModGen
            {
                get { return _loadModGen; }
                set
                {
                    if (_loadModGen == value)
                        return;
                    RaisePropertyChanging(LoadModGenPropertyName);
                    _loadModGen = value;
                    RaiseOptionChangedEvent(this, "exe", value);
                    RaisePropertyChanged(LoadModGenPropertyName);
                }
            }

            [OptionAttribute("ini", Required = true, HelpText = "Location of initialization file")]
            public string IniFileName
            {
                get { return _iniFileName; }
                set
                {
                    if (_iniFileName == value)
                        return;
                    RaisePropertyChanging(IniFileNamePropertyName);
                    _iniFileName = value;
                    RaiseOptionChangedEvent(this, "ini", value);
                    RaisePropertyChanged(IniFileNamePropertyName);
                }
            }

            /// <summary>
            /// Optional; when empty, PerformAsyncInternal writes a randomly named .bin file in
            /// WorkingDir and returns that path.
            /// </summary>
            [OptionAttribute('o', Required = false, HelpText = "Output file name")]
            public string OutputFileName
            {
                get { return _outputFileName; }
                set
                {
                    if (_outputFileName == value)
                        return;
                    RaisePropertyChanging(OutputFileNamePropertyName);
                    _outputFileName = value;
                    RaiseOptionChangedEvent(this, "o", value);
                    RaisePropertyChanged(OutputFileNamePropertyName);
                }
            }

            /// <summary>
            /// Optional; when empty, the input path must arrive as a string in the object passed to
            /// PerformAsyncInternal.
            /// </summary>
            [OptionAttribute('i', Required = false, HelpText = "Input file name")]
            public string InputFileName
            {
                get { return _inputFileName; }
                set
                {
                    if (_inputFileName == value)
                        return;
                    RaisePropertyChanging(InputFileNamePropertyName);
                    _inputFileName = value;
                    RaiseOptionChangedEvent(this, "i", value);
                    RaisePropertyChanged(InputFileNamePropertyName);
                }
            }
        }

        /// <summary>
        /// Does all the work synchronously on the calling thread, then returns an already completed
        /// task whose result is the output path.
        /// </summary>
        protected override Task<object> PerformAsyncInternal(object Object, CancellationToken token)
        {
            string[] sectionFileArray = null;
            string[] encryptedSectionFileArray = null;
            SectionHeader[] sectionHeaders = null;
            // A unique folder under the temp path holds the per-section files; the finally block
            // deletes it with its contents whether the steps succeed, fail or are cancelled.
            var tempDirectory = Directory.CreateDirectory(Path.GetTempPath() + Guid.NewGuid());
            var opt = (LocalOptions)ArgumentsStruct;
            string outputFileName;
            if (string.IsNullOrEmpty(opt.OutputFileName))
            {
                // Example: GetRandomFileName gives a name like "k3x9a2bq.zt1", so the default
                // output becomes WorkingDir\k3x9a2bq.bin.
                CreateWorkingDirIfNotExist();
                outputFileName = Path.Combine(WorkingDir,
                    Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + ".bin");
            }
            else
                outputFileName = opt.OutputFileName;


            string inputFileName;
            if (string.IsNullOrEmpty(opt.InputFileName))
            {
                // A null or non-string object throws NotSupportedException before any file is
                // opened.
                if (Object != null)
                    if (Object is string) inputFileName = (string) Object;
                    else
                        throw new NotSupportedException("Not supported Object's type.");
                else
                    throw new NotSupportedException("Not supported Object's type.");
            }
            else
                inputFileName = opt.InputFileName;
            try
            {
                using (var inputFile = File.Open(inputFileName, FileMode.Open))
                {
                    // FileMode.Create creates or truncates the output before parsing starts, so
                    // the file exists even when a later step throws or is skipped.
                    using (FileStream outputFile = File.Open(outputFileName, FileMode.Create))
                    {
                        // Each step runs only if no cancellation has been requested, and each step
                        // also checks the token itself. Once the token is cancelled, the remaining
                        // steps are skipped, and the check after the using blocks throws
                        // OperationCanceledException once both streams are closed.
                        if (!token.IsCancellationRequested)
                            sectionHeaders = GetSections(inputFile, token);
                        if (!token.IsCancellationRequested)
                            sectionFileArray = CreatSectionFiles(tempDirectory.FullName, sectionHeaders, token);
                        if (!token.IsCancellationRequested)
                            encryptedSectionFileArray = CreatEncryptedCarraysFiles(sectionFileArray, token);
                        if (!token.IsCancellationRequested)
                            sectionHeaders = GetSectionsAfterEncryptionSections(encryptedSectionFileArray, sectionHeaders, token);
                        if (!token.IsCancellationRequested)
                            CreatOutputFile(outputFile, sectionHeaders, encryptedSectionFileArray, token);
                    }
                }
                token.ThrowIfCancellationRequested();
                var tcs = new TaskCompletionSource<object>();
                tcs.SetResult(outputFileName);
                return tcs.Task;
            }
            finally
            {
                Directory.Delete(tempDirectory.FullName, true);
            }
        }

        /// <summary>
        /// Validation stops at the first failing rule and returns its message; a non-Valid base
        /// result is returned unchanged.
        /// </summary>
        protected override async Task<RuleResult> ArgsValidationRule()
        {
            var result = await base.ArgsValidationRule();
            if (!Equals(result, RuleResult.Valid()))
                return result;
            var opt = (LocalOptions)ArgumentsStruct;
            // ExpandEnvironmentVariables throws on null, so an unset option stays null and its
            // exception is dropped; for example "%TEMP%\gen.exe" becomes a full path under the
            // temp folder, and the setter raises change events.
            try
            {
                opt.LoadModGen = Environment.ExpandEnvironmentVariables(opt.LoadModGen);
            }
            catch (Exception)
            {
                // ignored
            }

            try
            {
                opt.IniFileName = Environment.ExpandEnvironmentVariables(opt.IniFileName);
            }
            catch (Exception)
            {
                // ignored
            }

            try
            {
                opt.OutputFileName = Environment.ExpandEnvironmentVariables(opt.OutputFileName);
            }
            catch (Exception)
            {
                // ignored
            }

            try
            {
                opt.InputFileName = Environment.ExpandEnvironmentVariables(opt.InputFileName);
            }
            catch (Exception)
            {
                // ignored
            }

            // Extension checks follow the existence checks: "gen" with no extension fails as
            // empty, and "gen.EXE" passes because the comparison ignores case.
            if (!File.Exists(opt.LoadModGen))
                return RuleResult.Invalid(opt.LoadModGen + @" doesn't exists");
            var exeFileExtension = Path.GetExtension(opt.LoadModGen);
            if (string.IsNullOrEmpty(exeFileExtension))
                return RuleResult.Invalid(opt.LoadModGen + @" can't be empty");
            if (!exeFileExtension.Equals(@".exe", StringComparison.InvariantCultureIgnoreCase))
                return RuleResult.Invalid(opt.LoadModGen +
                                          @" bad file type, should be executable");
            if (!File.Exists(opt.IniFileName))
                return RuleResult.Invalid(opt.IniFileName + @" doesn't exists");
            var iniFileExtension = Path.GetExtension(opt.IniFileName);
            if (string.IsNullOrEmpty(iniFileExtension))
                return RuleResult.Invalid(opt.IniFileName + @" can't be empty");
            if (!iniFileExtension.Equals(@".ini", StringComparison.InvariantCultureIgnoreCase))
                return RuleResult.Invalid(opt.IniFileName +
                                          @" bad file type, should be *.ini file");

            // Optional paths are checked only when set; the output file need not exist yet, but an
            // input file must.
            if (!string.IsNullOrEmpty(opt.OutputFileName))
            {
                if (
                    !Path.GetExtension(opt.OutputFileName)
                        .Equals(@".bin", StringComparison.InvariantCultureIgnoreCase))
                    return RuleResult.Invalid(opt.OutputFileName +
                                              @" bad file type, should be *.bin file");
            }
            
            if (!string.IsNullOrEmpty(opt.InputFileName))
            {
                if (!File.Exists(opt.InputFileName))
                    return RuleResult.Invalid(opt.InputFileName + @" doesn't exists");
                if (!Path.GetExtension(opt.InputFileName)
                                .Equals(@".bin", StringComparison.InvariantCultureIgnoreCase))
                                return RuleResult.Invalid(opt.InputFileName +
                                                          @" bad file type, should be binary file (*.bin )");
            }

            return RuleResult.Valid();
        }

        /// <summary>
        /// Reads records until JumpAndClose. A SectionLoad word is followed by a load address, a
        /// byte count and that many payload bytes, and the word after JumpAndClose becomes
        /// _entryPoint. Any other word, including a leading magic word, is consumed alone and
        /// skipped. If the stream ends before JumpAndClose, it throws EndOfStreamException.
        /// Example: SectionLoad, A, 8, eight payload bytes, JumpAndClose, E give one 8-byte section
        /// at address A and entry point E.
        /// </summary>
        private SectionHeader[] GetSections(Stream bootImage, CancellationToken token)
        {
            // The queue keeps sections in input order, which later steps rely on when they match
            // files to headers by index.
            var sectionsQueue = new System.Collections.Generic.Queue<SectionHeader>();
            while (true)
            {
                token.ThrowIfCancellationRequested();
                if (bootImage.Position >= bootImage.Length)
                    throw new EndOfStreamException("Input image ended before the end-of-image opcode.");
                var getNextAISItem = GetNextAISItem(bootImage, token);
                if (getNextAISItem == JumpAndClose)
                {
                    _entryPoint = GetNextAISItem(bootImage, token);
                    return sectionsQueue.ToArray();
                }
                if (getNextAISItem == SectionLoad)
                {
                    var sectionHeader = new SectionHeader
                    {
                        Address = GetNextAISItem(bootImage, token)
                    };

                    var sectionDataLength = GetNextAISItem(bootImage, token);

                    sectionHeader.BeforeEncryptionData = new byte[sectionDataLength];
                    bootImage.Read(sectionHeader.BeforeEncryptionData, 0, sectionHeader.BeforeEncryptionData.Length);

                    sectionsQueue.Enqueue(sectionHeader);
                }
            }
        }


        /// <summary>
        /// Copies each generator output file's bytes into the header with the same index and
        /// returns that same array; both arrays are expected to have equal length.
        /// </summary>
        private SectionHeader[] GetSectionsAfterEncryptionSections(string[] encryptedSectionFileList, SectionHeader[] sectionList,
            CancellationToken token)
        {
            for (int i = 0; i < encryptedSectionFileList.Length; i++)
            {
                token.ThrowIfCancellationRequested();
                sectionList[i].AfterEncryptionData = File.ReadAllBytes(encryptedSectionFileList[i]);
            }
            return sectionList;
        }

        /// <summary>
        /// One parsed section: its load address, the payload read from the input image, and the
        /// generator output that replaces the payload in the written image.
        /// </summary>
        private class SectionHeader
        {
            public int Address;
            public byte[] AfterEncryptionData;
            public byte[] BeforeEncryptionData;
        }

        /// <summary>
        /// Reads the next four bytes and converts them with BitConverter in host byte order; the
        /// stream position advances by the bytes read.
        /// </summary>
        private int GetNextAISItem(Stream bootImage, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            var byteArray = new byte[4];
            bootImage.Read(byteArray, 0, byteArray.Length);
            return BitConverter.ToInt32(byteArray, 0);
        }

        /// <summary>
        /// Writes each section's input payload to directoryPath\sectionN.bin, where N is the array
        /// index, and returns the paths in the same order.
        /// </summary>
        private string[] CreatSectionFiles(string directoryPath, SectionHeader[] sectionData, CancellationToken token)
        {
            var createdFileList = new string[sectionData.Length];
            for (var i = 0; i < sectionData.Length; i++)
            {
                token.ThrowIfCancellationRequested();
                createdFileList[i] = directoryPath + "\\section" + i + ".bin";
                File.WriteAllBytes(createdFileList[i], sectionData[i].BeforeEncryptionData);
            }
            return createdFileList;
        }

        /// <summary>
        /// Runs the generator once per section file and waits for each run to exit before starting
        /// the next. Returns the paths of the files each run was told to write. A nonzero exit code
        /// throws and stops the remaining sections.
        /// </summary>
        private string[] CreatEncryptedCarraysFiles(string[] sectionFileList, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            var opt = (LocalOptions)ArgumentsStruct;
            var encryptedFileList = new string[sectionFileList.Length];
            var encryptionProcess = new Process
            {

                StartInfo =
                {
                    UseShellExecute = false,
                    FileName = opt.LoadModGen,
                    CreateNoWindow = true
                }
            };
            {
                encryptionProcess.StartInfo.FileName = "\"" + opt.LoadModGen + "\"";
                for (var i = 0; i < sectionFileList.Length; i++)
                {
                    token.ThrowIfCancellationRequested();
                    // Replaces the last three characters with "encBin", so "...\section0.bin"
                    // becomes "...\section0.encBin" in the same temp folder.
                    encryptedFileList[i] = sectionFileList[i].Remove(sectionFileList[i].Length - 3, 3) + "encBin";
                    // For section 0 this gives -ini "<ini>" -o "...\section0.encBin" -otype binary
                    // "...\section0.bin", with each path quoted so spaces survive.
                    encryptionProcess.StartInfo.Arguments = " -ini \"" + opt.IniFileName +
                                                            "\" -o \"" +
                                                            encryptedFileList[i] + "\" -otype binary \"" +
                                                            sectionFileList[i] + "\"";
                    encryptionProcess.Start();
                    while (!encryptionProcess.HasExited) { }
                    if (encryptionProcess.ExitCode != 0)
                        throw new Exception(@"Error creating encrypted module.  Error code: " + encryptionProcess.ExitCode);
                }
            }
            return encryptedFileList;
        }

        /// <summary>
        /// Writes MagicNumber, then for each section SectionLoad, its address, the generator output
        /// length and the output bytes, then JumpAndClose and _entryPoint. Example: one section
        /// with 100 output bytes gives 4 + (12 + 100) + 8 = 124 bytes.
        /// </summary>
        private void CreatOutputFile(Stream outputFile, SectionHeader[] headers, string[] encryptedSectionFileList, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            var oputBuff = BitConverter.GetBytes(MagicNumber);
            outputFile.Write(oputBuff, 0, oputBuff.Length);

            for (var i = 0; i < encryptedSectionFileList.Length; i++)
            {
                token.ThrowIfCancellationRequested();
                oputBuff = BitConverter.GetBytes(SectionLoad);
                outputFile.Write(oputBuff, 0, oputBuff.Length);

                oputBuff = BitConverter.GetBytes(headers[i].Address);
                outputFile.Write(oputBuff, 0, oputBuff.Length);

                // The length written is that of the generator output, not the original payload,
                // because the two may differ.
                oputBuff = BitConverter.GetBytes(headers[i].AfterEncryptionData.Length);
                outputFile.Write(oputBuff, 0, oputBuff.Length);

                oputBuff = headers[i].AfterEncryptionData;
                outputFile.Write(oputBuff, 0, oputBuff.Length);
            }

            oputBuff = BitConverter.GetBytes(JumpAndClose);
            outputFile.Write(oputBuff, 0, oputBuff.Length);

            oputBuff = BitConverter.GetBytes(_entryPoint);
            outputFile.Write(oputBuff, 0, oputBuff.Length);
        }

    }
}
