/*
 * Base for actions that copy or compare memory, driven by command-line style options held in
 * ArgumentsStruct. The helpers sort each Src or Dest string into one form: a 0x address with a
 * memory type, a supported file path, the InputAsFile or InputAsArray token, or a decimal or hex
 * value under the DecimalValue memory type. A derived class implements one ValidateOrPerform that
 * serves two callers: a dry run during argument validation, with a null object, and the real run,
 * whose invalid result this base turns into an exception. The constructor sets ArgumentsStruct to
 * LocalOptions, and every option helper relies on that.
 */
using CalreTec.Actions;
using CalreTec.IO.Ports.SP;
using CalreTec.IO.Ports.SP.CommonStructs;
using MvvmValidation;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using System.IO;

namespace CalreTec.IO.MemDotH
{
    [Serializable]
    public abstract class MemCpyOrCmpActionBase : ArgumentsActionBase
    {
        [System.Runtime.Serialization.OnDeserialized]
        internal void OnDeserializedMethod(StreamingContext context)
        {
        }

        #region Abstract Definitions
        /// <summary>
        /// Called with inValidation true and a null Object from ArgsValidationRule, and with false
        /// and the caller's object from PerformAsyncInternal, so the same checks guard both paths.
        /// </summary>
        protected abstract Task<ValdiateOrPerformResult> ValidateOrPerform(object Object, CancellationToken token, bool inValidation);
        #endregion

        public int OperationChunkSize { get; set; }

        /// <summary>
        /// Every setter reports through RaiseOptionChangedEvent with the command-line option name,
        /// so the string in each setter has to stay in step with its Option attribute.
        /// </summary>
        [CommandLine.Verb("MemCpyOrCmpActionBase")]
        public class LocalOptions : Options
        {
            /// <summary>
            /// Property-change name raised by DestFileOpt; it equals the property's own name.
            /// </summary>
            public const string CEKOptPropertyName = "DestFileOpt";

            private string _dest = null;
            /// <summary>
            /// The helpers check this string against the InputAsFile and InputAsArray tokens, a
            /// supported file path, or a 0x address.
            /// </summary>
            [CommandLine.Option("dest", Required = true, HelpText = "Address[Hex], File path, InputAsFile or InputAsArray")]
            public string Dest
            {
                get { return _dest; }
                set { _dest = value; RaiseOptionChangedEvent(this, "dest", value); }
            }

            private string _destFileOpt = null;
            [CommandLine.Option("destFileOpt", Required = false, HelpText = "Could be: WorkingDir or TempDir.")]
            public string DestFileOpt
            {
                get { return _destFileOpt; }
                set
                {
                    // Returns early on an unchanged value, so neither event fires; the other
                    // setters raise their event even when the value is the same.
                    if (_destFileOpt == value) return;
                    _destFileOpt = value;
                    RaiseOptionChangedEvent(this, "destFileOpt", value);
                    // Notifies property-change listeners as well, besides the option event raised
                    // above.
                    RaisePropertyChanged(CEKOptPropertyName);
                }
            }

            private string _destM = null;
            /// <summary>
            /// Must stay null in file and array modes, because IsFilePath, IsInputAsFile and
            /// IsInputAsArray throw when a memory type comes with them.
            /// </summary>
            [CommandLine.Option("destM", Required = false, HelpText = "Memory type: OnChipRAM,  or SPIFLASH or InternalFlash")]
            public string DestM
            {
                get { return _destM; }
                set { _destM = value; RaiseOptionChangedEvent(this, "destM", value); }
            }

            private int _destOffset = 0;
            [CommandLine.Option("destOffset", Required = false, HelpText = "Offset [Bytes]")]
            public int DestOffset
            {
                get { return _destOffset; }
                set { _destOffset = value; RaiseOptionChangedEvent(this, "destOffset", value.ToString()); }
            }

            private string _length = null;
            /// <summary>
            /// Kept as text so it can carry a 0x hex prefix; GetLength does the parsing.
            /// </summary>
            [CommandLine.Option('l', Required = false, HelpText = "Length")]
            public string Length
            {
                get { return _length; }
                set { _length = value; RaiseOptionChangedEvent(this, "l", value); }
            }

            private string _src;
            /// <summary>
            /// Same forms as Dest, plus a number when SrcM is DecimalValue, which
            /// IsDecimalFixedPointValue turns into bytes.
            /// </summary>
            [CommandLine.Option("src", Required = true, HelpText = "Address[Hex], File path, InputAsFile or InputAsArray or Decimal fixed point value [Not Hex]")]
            public string Src
            {
                get { return _src; }
                set { _src = value; RaiseOptionChangedEvent(this, "src", value); }
            }

            private string _srcM = null;
            [CommandLine.Option("srcM", Required = false, HelpText = "Memory type: OnChipRAM,  or SPIFLASH or InternalFlash or DecimalValue")]
            public string SrcM
            {
                get { return _srcM; }
                set { _srcM = value; RaiseOptionChangedEvent(this, "srcM", value); }
            }

            private int _srcOffset = 0;
            [CommandLine.Option("srcOffset", Required = false, HelpText = "Offset [Bytes]")]
            public int SrcOffset
            {
                get { return _srcOffset; }
                set { _srcOffset = value; RaiseOptionChangedEvent(this, "srcOffset", value.ToString()); }
            }            
        }

        protected MemCpyOrCmpActionBase()
            : base()
        {
            // Must be a LocalOptions, because GetLength and GetFilePathInCaseFileOpt cast
            // ArgumentsStruct to it and would throw InvalidCastException otherwise; it is assigned
            // before OnObjectCreated is called.
            ArgumentsStruct = new LocalOptions();
            OnObjectCreated();
        }

        protected override async Task<object> PerformAsyncInternal(object Object, CancellationToken token)
        {
            // inValidation false: the derived class does the actual work with the caller's object.
            var taskResult = await ValidateOrPerform(Object, token, false);
            // An invalid result becomes an exception carrying the first error text, so callers of
            // the perform path see a failure instead of a RuleResult.
            if (!taskResult.ValdiationResult.IsValid)
                throw new Exception(taskResult.ValdiationResult.Errors.FirstOrDefault());

            return taskResult.ReturnObject;
        }

        protected override async Task<RuleResult> ArgsValidationRule()
        {
            // Base argument rules run first, and the dry run below runs only when they pass.
            var result = await base.ArgsValidationRule();
            // A default token, which can never be cancelled; validation has no caller token to
            // pass on.
            var token = new CancellationToken();
            if (result.IsValid)
                result = (await ValidateOrPerform(null, token, true)).ValdiationResult;
            return result;
        }

        /// <summary>
        /// Carries both outcomes of ValidateOrPerform: the rule result read by validation and the
        /// produced object returned by a perform call.
        /// </summary>
        public class ValdiateOrPerformResult
        {
            public RuleResult ValdiationResult { get; set; }
            public object ReturnObject { get; set; }
        }

        /// <summary>
        /// Accepts the string as a file path only if it has no invalid path or file-name characters
        /// and a .txt, .bin or .out extension. For example, "Dump.BIN" passes, while "dump.hex" and
        /// "dump" return false. A match with memType non-null throws instead of returning.
        /// </summary>
        protected bool IsFilePath(string srcOrDest, string memType, string friendlyName, bool inValidation)
        {
            string[] supportedExtantions = new string[] { ".txt", SupportedFileExt, ".out" };
            // Lowercasing makes the extension check case-insensitive.
            var valStr = srcOrDest.ToLower();

            if (valStr.IndexOfAny(Path.GetInvalidPathChars()) < 0)
            {
                if (Path.GetFileName(valStr).IndexOfAny(Path.GetInvalidFileNameChars()) < 0)
                {
                    if (!string.IsNullOrWhiteSpace(Path.GetExtension(valStr)))
                    {
                        if (supportedExtantions.Contains(Path.GetExtension(valStr)))
                        {
                            if (memType == null)
                                return true;
                            throw new Exception("Memory option is not valid in this mode");
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True for a hex address ("0x" prefix) given with a memory type; the DecimalValue memory
        /// option leaves it to IsDecimalFixedPointValue. An address that can't be parsed or an
        /// unknown memory type throws.
        /// </summary>
        protected bool IsAddress(string srcOrDest, string memType, string friendlyName, out int address, out MemoryType memoryType, bool inValidation)
        {
            address = 0;
            memoryType = MemoryType.NotSupported;
            if (memType == null || memType == DecimalOption || srcOrDest == null ||
                !srcOrDest.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase))
                return false;
            // Once the prefix and memory type are present, a bad number throws rather than
            // returning false. For example, "0x1F00" gives 7936, while "0xG1" throws.
            if (!int.TryParse(srcOrDest.Remove(0, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out address))
                throw new Exception("Not valid address for " + friendlyName + ": " + srcOrDest);
            // NotSupported is the failure value of this parse and is checked next.
            memoryType = MemoryTypeHelper.Parse(memType, CultureInfo.InvariantCulture);
            if (memoryType == MemoryType.NotSupported)
                throw new Exception("Not supported memory type: " + memType + ", should be one of: " + MemoryTypeName.AllMemoryTypes);
            return true;
        }

        /// <summary>
        /// In validation only the token is checked; when performing, Object must be a string naming
        /// a supported file. The memType reaching IsFilePath is null, because the four-argument
        /// check throws otherwise.
        /// </summary>
        protected bool IsInputAsFile(object srcOrDest, string memType, string friendlyName, object Object, string objectName, bool inValidation)
        {
            if (IsInputAsFile(srcOrDest, memType, friendlyName, inValidation))
            {
                if (inValidation == false)
                {
                    if (Object as string != null)
                        return IsFilePath((string)Object, memType, objectName, false);
                    else
                        throw new Exception("Object is not file path");
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Matches the exact InputAsFile token with string Equals, which is case-sensitive; a
        /// memory type alongside it throws.
        /// </summary>
        protected bool IsInputAsFile(object srcOrDest, string memType, string friendlyName, bool inValidation)
        {
            if (srcOrDest.Equals(FileOption))
            {
                if (memType == null)
                    return true;
                throw new Exception("Memory option is not valid in this mode");
            }

            return false;
        }

        /// <summary>
        /// Like IsInputAsFile, but when performing, Object must be exactly a byte[], and any other
        /// type throws.
        /// </summary>
        protected bool IsInputAsArray(object srcOrDest, string memType, string friendlyName, object Object, string objectName, bool inValidation)
        {
            if (IsInputAsArray(srcOrDest, memType, Name, inValidation))
            {
                if (inValidation == false)
                {
                    if (Object.GetType() == typeof(byte[]))
                        return true;
                    throw new Exception("Object is not array");
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same token rule as IsInputAsFile, for the InputAsArray token.
        /// </summary>
        protected bool IsInputAsArray(object srcOrDest, string memType, string friendlyName, bool inValidation)
        {
            if (srcOrDest.Equals(ArrayOption))
            {
                if (memType == null)
                    return true;
                throw new Exception("Memory option is not valid in this mode");
            }

            return false;
        }

        /// <summary>
        /// True when srcOrDest is null, empty or not a string at all (the as cast gives null),
        /// provided no memory type is set; a non-empty string returns false.
        /// </summary>
        protected bool IsAsciiString(object srcOrDest, string memType, string friendlyName, object Object, string objectName, bool inValidation)
        {
            if (string.IsNullOrEmpty(srcOrDest as string))
            {
                if (memType == null)
                    return true;
                throw new Exception("Memory option is not valid in this mode");
            }

            return false;
        }

        /// <summary>
        /// Applies only to the DecimalValue memory type and a non-empty value; otherwise it returns
        /// false. An accepted value becomes bytes via BitConverter, in machine byte order, and an
        /// unparsable one throws.
        /// </summary>
        protected bool IsDecimalFixedPointValue(string src, string memType, string friendlyName, out byte[] valueArray, bool inValidation)
        {
            valueArray = null;
            if (memType != DecimalOption)
                return false;
            if (string.IsNullOrEmpty(src))
                return false;
            NumberStyles ns;
            // A 0x prefix switches to hex parsing, where the digit count picks the width.
            if (src.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase))
            {
                src = src.Remove(0, 2);
                ns = NumberStyles.HexNumber;
            }
            else
            {
                // None allows digits only, so signs, spaces and separators fail to parse.
                ns = NumberStyles.None;
            }
            if (ns == NumberStyles.HexNumber)
            {
                // 1 to 2 hex digits make one byte, 3 to 4 a short, 5 to 8 an int and 9 to 16 a
                // long. On little-endian, "0x1234" becomes {0x34, 0x12}. "0x" alone, or more than
                // 16 digits, leaves valueArray null.
                if (src.Length <= 2 && src.Length > 0)
                {
                    byte parsedByte;
                    if (byte.TryParse(src, ns, CultureInfo.InvariantCulture, out parsedByte))
                        valueArray = new byte[] { parsedByte };
                }
                else if (src.Length > 2 && src.Length <= 4)
                {
                    short parsedShort;
                    if (short.TryParse(src, ns, CultureInfo.InvariantCulture, out parsedShort))
                        valueArray = (BitConverter.GetBytes(parsedShort));
                }
                else if (src.Length > 4 && src.Length <= 8)
                {
                    int parsedInt;
                    if (int.TryParse(src, ns, CultureInfo.InvariantCulture, out parsedInt))
                        valueArray = (BitConverter.GetBytes(parsedInt));
                }
                else if (src.Length > 4 && src.Length <= 16)
                {
                    long parsedLong;
                    if (long.TryParse(src, ns, CultureInfo.InvariantCulture, out parsedLong))
                        valueArray = (BitConverter.GetBytes(parsedLong));
                }
            }
            else
            {
                // Tries the smallest type first. "200" is one byte; "300" fails byte and gives a
                // short's two bytes, {0x2C, 0x01} on little-endian; "70000" gives four bytes.
                byte parsedByte;
                if (byte.TryParse(src, ns, CultureInfo.InvariantCulture, out parsedByte))
                    valueArray = new byte[] { parsedByte };
                else
                {
                    short parsedShort;
                    if (short.TryParse(src, ns, CultureInfo.InvariantCulture, out parsedShort))
                        valueArray = (BitConverter.GetBytes(parsedShort));
                    else
                    {
                        int parsedInt;
                        if (int.TryParse(src, ns, CultureInfo.InvariantCulture, out parsedInt))
                            valueArray = (BitConverter.GetBytes(parsedInt));
                        else
                        {
                            long parsedLong;
                            if (long.TryParse(src, ns, CultureInfo.InvariantCulture, out parsedLong))
                                valueArray = (BitConverter.GetBytes(parsedLong));
                        }
                    }
                }
            }
            // Still null when every parse failed or the digit count fit no branch.
            if (valueArray == null)
                throw new Exception("Number in wrong format");
            return true;
        }

        /// <summary>
        /// Reads the Length option: "0x100" parses as hex to 256, and plain "256" as decimal. Blank
        /// or unparsable text throws, and only the decimal branch checks for a negative value.
        /// </summary>
        protected int GetLength()
        {
            int length;
            var specificOpt = (LocalOptions)ArgumentsStruct;
            if (string.IsNullOrWhiteSpace(specificOpt.Length))
                throw new Exception("Not valid value for Length");
            if (specificOpt.Length.StartsWith("0x", StringComparison.InvariantCultureIgnoreCase))
            {
                if (!int.TryParse(specificOpt.Length.Remove(0, 2), NumberStyles.AllowHexSpecifier, null, out length))
                    throw new Exception("Not valid value for Length");
            }
            else
            {
                if (!int.TryParse(specificOpt.Length, out length))
                    throw new Exception("Not valid value for Length");
                if (length < 0)
                    throw new Exception("Length can't be negative value");
            }

            return length;
        }

        /// <summary>
        /// Falls back to arrayLength whenever GetLength throws, including for a blank, bad or
        /// negative Length, then subtracts the offset. For example, arrayLength 100 with no Length
        /// and offset 10 gives 90; Length "0x20" with offset 40 throws because 32 - 40 is negative.
        /// </summary>
        protected int GetLength(int arrayLength, int arrayOffset, string offsetName)
        {
            int length;
            try
            {
                length = GetLength();
            }
            catch (Exception)
            {
                length = arrayLength;
            }

            if (arrayOffset < 0)
                throw new Exception("Offset can't be negative value");
            if (length - arrayOffset < 0)
                throw new Exception("Wrong " + offsetName + " value, cannot be bigger than length");

            return length - arrayOffset;
        }

        protected void UpdateProgress(int progress)
        {
            this.Progress = progress;
        }

        /// <summary>
        /// With DestFileOpt blank, the name is returned unchanged. WorkingDir or TempDir keep only
        /// the file name and place it in WorkingDir or the system temp folder, so "out/dump.bin"
        /// with TempDir becomes the temp path joined with "dump.bin". Any other value throws
        /// NotSupportedException.
        /// </summary>
        protected string GetFilePathInCaseFileOpt(string fileName)
        {
            var specificOpt = (LocalOptions)ArgumentsStruct;
            var fileNameOnly = Path.GetFileName(fileName);
            if (!string.IsNullOrWhiteSpace(specificOpt.DestFileOpt))
            {
                if (specificOpt.DestFileOpt == WorkingDirOption)
                {
                    return Path.Combine(WorkingDir, fileNameOnly);
                }
                else if (specificOpt.DestFileOpt == TempDirOption)
                {
                    return Path.Combine(Path.GetTempPath(), fileNameOnly);
                }
                else
                    throw new NotSupportedException("Not supprot option for DestFileOpt: " + specificOpt.DestFileOpt);
            }

            return fileName;
        }

        /// <summary>
        /// For modes that take no destination file option: any non-blank value throws.
        /// </summary>
        protected void ThrowIfNotValidFileOpt(string fileOpt)
        {
            if (!string.IsNullOrWhiteSpace(fileOpt))
                throw new Exception("Destination file option is not valid in this mode");
        }

        /// <summary>
        /// Joins .txt and .out as the extensions IsFilePath accepts; it is compared against
        /// lowercased input, so it must stay lowercase.
        /// </summary>
        protected const string SupportedFileExt = ".bin";
        /// <summary>
        /// Tokens compared exactly: the first two against Src or Dest by the IsInputAs helpers,
        /// DecimalValue against the memory type by IsAddress and IsDecimalFixedPointValue.
        /// </summary>
        protected const string FileOption = "InputAsFile";
        protected const string ArrayOption = "InputAsArray";
        protected const string DecimalOption = "DecimalValue";

        /// <summary>
        /// The accepted values of DestFileOpt, read by GetFilePathInCaseFileOpt.
        /// </summary>
        protected const string WorkingDirOption = "WorkingDir";
        protected const string TempDirOption = "TempDir";
    }
}
