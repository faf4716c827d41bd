/*
 * Compares two byte sources and fails the step when they differ, running once to validate the
 * arguments and again to perform the comparison. The destination is tried in turn as a device
 * address, a file path, an input file and an input array, and then the source is tried against the
 * kinds that branch accepts; the first match picks the comparison, and no match raises "Bad
 * usage". Comparisons that involve device memory go through the injected memory interface with
 * progress reporting and cancellation, while file and array pairs are compared locally. In
 * validation the device is never used and every exception becomes an invalid rule result; when
 * performing, a mismatch throws and the input object passes on unchanged.
 */
using System;
using System.Composition;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CommandLine;
using CalreTec.Actions;
using CalreTec.Extensions;
using CalreTec.IO.Ports.SP.CommonStructs;
using MvvmValidation;

namespace CalreTec.IO.MemDotH {
    /// <summary>
    /// Exported as an arguments action carrying the name and type metadata, and bound to a
    /// command-line verb named after the class, so the step can be found through its metadata or
    /// parsed from arguments.
    /// </summary>
    [Serializable]
    [Export(typeof(IArgumentsAction))]
    [ExportMetadata("Name", ActionName)]
    [ExportMetadata("Type",typeof(MemCmpAction))]
    [Verb(nameof(MemCmpAction))]
    public class MemCmpAction : MemCpyOrCmpActionBase {
        /// <summary>
        /// The Name property and the export metadata both use this constant, so they always report
        /// the same name.
        /// </summary>
        private const string ActionName = "Memory compare";

        #region Properties
        public override string Name => ActionName;
        #endregion

        #region Protected_Function
        /// <summary>
        /// inValidation picks the mode: validation only checks that the options form a supported
        /// destination and source pair, and perform also runs the comparison. Object is the step
        /// input, and it is returned as ReturnObject in both modes. The token and the progress
        /// reporter go only to device calls.
        /// </summary>
        protected override async Task<ValdiateOrPerformResult> ValidateOrPerform(object Object, CancellationToken token, bool inValidation) {
            var result = new ValdiateOrPerformResult() {
                ReturnObject = Object
            };

            // This cast runs before the try block, so an argument struct of another type throws
            // even during validation instead of becoming an invalid rule result.
            var localOptions = (LocalOptions)ArgumentsStruct;

            //   Environment variable are expanded here if any for all
            try {
                // ExpandEnvironmentVariables throws on a null string, so the empty catch keeps an
                // unset Dest as it was and leaves the kind tests below to reject it.
                localOptions.Dest = Environment.ExpandEnvironmentVariables(localOptions.Dest);
            }
            catch { }
            try {
                localOptions.Src = Environment.ExpandEnvironmentVariables(localOptions.Src);
            }
            catch { }

            // These are local copies of the options. Each M string travels with its value into
            // every kind test below.
            string destString = localOptions.Dest;
            string destMString = localOptions.DestM;
            // The offsets are cast to uint for the device calls and cast back to int wherever
            // GetLength needs them.
            uint destOffset = (uint)localOptions.DestOffset;
            string destFileOpt = localOptions.DestFileOpt;

            string srcString = localOptions.Src;
            string srcMString = localOptions.SrcM;
            uint srcOffset = (uint)localOptions.SrcOffset;

            //  In case an object is injected in case of CompareTo for example
            IDeviceMemoryInterface memDevice = null;
            // The device is fetched only when performing, so memDevice stays null during
            // validation. Every call on it below sits under the same !inValidation guard.
            if ( !inValidation ) {
                memDevice = (IDeviceMemoryInterface)SequentiallyInjectedObjects["MemDotH"].Get();
            }

            //  Result is compare result
            bool cmpResult = false;

            // Each check that can reject the options sits inside this try, so validation can turn
            // the exception into a message.
            try {
                int length;
                int srcAddress;
                MemoryType srcMemoryType;
                byte[] srcArray;

                // Order matters here: the destination is tried as an address first, then as a file
                // path, an input file and an input array, and a value that passes an earlier test
                // never reaches a later one. The destination address and memory type come out of
                // this first test.
                if ( IsAddress(destString, destMString, nameof(localOptions.Dest), out int destAddress, out MemoryType destMemoryType, inValidation) ) {

                    //       Is
                    //           Memcmp(Dest, M, DestAddress, Src, M, SrcAddress, Length),
                    //or         Memcmp(Dest, M, DestAddress, Src, M, FilePath, Length),
                    //           Memcmp(Dest, M, DestAddress, Src, M, FilePath, Length, Options=FILE),
                    //           Memcmp(Dest, M, DestAddress, Src, M, <byte[]>, Length),
                    //           Memcmp(Dest, M, DestAddress, Src, M, <byte[]>, Length, Options=[FILE|TMP]),
                    //           Memcmp(Dest, M, DestAddress, Src, M, string:"This is a string to write"),
                    //           Memcmp(Dest, M, DestAddress, Src, M, string:"This is a string to write", Length, Options=[FILE|TMP]),
                    //           Memcmp(Dest, M, DestAddress, decimal fixed point:01:12:23:04), 

                    ThrowIfNotValidFileOpt(destFileOpt);

                    // Address against address is compared inside the device, so no bytes are read
                    // back into this process.
                    if ( IsAddress(srcString, srcMString, nameof(localOptions.Src), out srcAddress, out srcMemoryType, inValidation) ) {

                        // No array bounds this case, so the parameterless GetLength is used.
                        length   = GetLength();

                        if ( !inValidation ) {
                            //  Call the cmp
                            cmpResult = await memDevice.Memcmp((uint)destAddress, destMemoryType,
                                                               (uint)srcAddress, srcMemoryType,
                                                               (uint)length,
                                                               new Progress<int>(UpdateProgress), token);
                        }

                    }
                    else if ( IsFilePath(srcString, srcMString, nameof(localOptions.Src), inValidation) ) {

                        // The file is read even during validation, so a source file that cannot be
                        // read already fails validation with its IO message.
                        srcArray = File.ReadAllBytes(srcString);
                        // GetLength receives the array size together with the source offset, so
                        // the compared span is derived from the bytes available after that offset.
                        length   = GetLength(srcArray.Length, (int)srcOffset, nameof(srcOffset));

                        if ( !inValidation ) {
                            //  Call the cmp
                            cmpResult = await memDevice.Memcmp(srcArray, srcOffset,
                                (uint) destAddress, destMemoryType, (uint) length,
                                new Progress<int>(UpdateProgress), token);
                        }
                    }
                    else if ( IsInputAsFile(srcString, srcMString, nameof(localOptions.Src),
                                            Object, "Input", inValidation) ) {

                        // Unlike the file-path case, the input file is read only when performing,
                        // because its path comes from Object.
                        if ( !inValidation ) {

                            srcArray = File.ReadAllBytes((string)Object);
                            length = GetLength(srcArray.Length, (int)srcOffset, nameof(srcOffset));

                            //  Call the cmp
                            cmpResult = await memDevice.Memcmp(srcArray, srcOffset,
                                (uint) destAddress, destMemoryType, (uint) length,
                                new Progress<int>(UpdateProgress), token);
                        }
 
                    }
                    else if ( IsInputAsArray(srcString, srcMString, "Input",
                        Object, "Input", inValidation) ) {

                        if ( !inValidation ) {

                            // The input object serves directly as the source bytes. A non-array
                            // input makes this cast throw, but only at perform time.
                            srcArray = (byte[])Object;
                            length = GetLength(srcArray.Length, (int)srcOffset, nameof(srcOffset));

                            //  Call the cmp
                            cmpResult = await memDevice.Memcmp(srcArray, srcOffset,
                                (uint) destAddress, destMemoryType, (uint) length,
                                new Progress<int>(UpdateProgress), token);
                        }
                    }
                    else if ( IsAsciiString(srcString, srcMString, "Input",
                                     Object, "Input", inValidation) ) {

                        if ( !inValidation ) {
                            // The text is turned into ASCII bytes, and its length runs from the offset
                            // to the end of the string regardless of the length option.
                            srcArray = Encoding.ASCII.GetBytes(srcString);
                            // Example: the text "ABCD" with an offset of 1 gives 4 bytes and a
                            // length of 3, so "BCD" is compared at the destination address.
                            length = srcArray.Length - (int)srcOffset;

                            //  Call the cmp
                            cmpResult = await memDevice.Memcmp(srcArray, srcOffset,
                                                               (uint) destAddress, destMemoryType, (uint) length,
                                                               new Progress<int>(UpdateProgress), token);
                        }

                    }
                    else if ( IsDecimalFixedPointValue(srcString, srcMString, "Input",
                                                       out srcArray, inValidation) ) {

                        if ( !inValidation ) {
                            // A decimal fixed point value is compared over every byte the parse
                            // produced, and the length option is not consulted.
                            length = srcArray.Length;

                            //  Call the cmp
                            cmpResult = await memDevice.Memcmp(srcArray, srcOffset,
                                (uint) destAddress, destMemoryType, (uint) length,
                                new Progress<int>(UpdateProgress), token);
                        }
                    }
                    else {

                        // No source kind matched for an address destination. In validation this
                        // message becomes the invalid result.
                        throw new ArgumentException("Bad usage");
                    }

                } //   Is Memcmp(FilePathDest, (Option=FILE,TMP*,Length), [<byte[]> | FilePath | string])
                else if ( IsFilePath(destString, destMString, nameof(localOptions.Dest), inValidation) ) {

                    // With a file as the destination, the file's bytes are compared against device
                    // memory at the source address. Here the destination offset bounds the span,
                    // not the source offset.
                    if ( IsAddress(srcString, srcMString, nameof(localOptions.Src), 
                                out srcAddress, out srcMemoryType, inValidation) 
                       ) {

                        if ( !inValidation ) {
                            //  Read the file to array
                            //  Result file and device as the same content
                            byte[] destArray = File.ReadAllBytes(destString);
                            length           = GetLength(destArray.Length, (int)destOffset, nameof(destOffset));

                            //  Call the cmp
                            cmpResult = await memDevice.Memcmp(destArray, destOffset,
                                (uint) srcAddress, srcMemoryType, (uint) length,
                                new Progress<int>(UpdateProgress), token);
                        }
                    }
                    else if ( IsFilePath(srcString, srcMString, nameof(localOptions.Src), inValidation) ) {

                        // File against file is compared locally without the device. The source
                        // path is first resolved against the current directory, while the
                        // destination path is used as given.
                        if ( !inValidation ) cmpResult = FileExtensions.CompareFiles(destString, Path.GetFullPath(srcString));
                    }
                    else if ( IsInputAsFile(srcString, srcMString, "Input", inValidation) ) {
                        if ( !inValidation ) cmpResult = FileExtensions.CompareFiles(destString, (string)Object);
                    }
                    else if ( IsInputAsArray(srcString, srcMString, "Input", inValidation) ) {

                        // An input array source needs no parse of srcString, because its bytes
                        // come straight from Object.
                        if ( !inValidation ) cmpResult = FileExtensions.CompareFileToArray(destString, (byte[])Object);
                    }
                    else if ( IsAsciiString(srcString, srcMString, "Input", 
                                                  Object, "Input", inValidation) ) {

                        if ( !inValidation ) {
                            srcArray = Encoding.ASCII.GetBytes(srcString);
                            cmpResult = FileExtensions.CompareFileToArray(destString, srcArray );
                        }
                    }
                    else if ( IsDecimalFixedPointValue(srcString, srcMString, "Input", 
                                                          out srcArray, inValidation) ) {

                        if ( !inValidation ) cmpResult = FileExtensions.CompareFileToArray(destString, srcArray);
                    }
                    else {

                        throw new ArgumentException("Bad usage");
                    }
                } //   Is Memcmp((Input,FILE|ARRAY), Option=[FILE,TMP*]), [<byte[]|string|decimal fixed point|<FilePath>|(Address,M)>, Length)
                //      *) Options for [<string>|<byte[]|decimal fixed point 32 bits], Length)
                //      FILE/TMP : Designates the file dir to be used to write back to destination in case of address or file path
                else if ( IsInputAsFile(destString, destMString, nameof(localOptions.Dest), inValidation) ) {

                    // With an input file as the destination, the file named by Object is compared
                    // against device memory. This branch has no input-file or input-array source,
                    // so those combinations fall through to "Bad usage".
                    if ( IsAddress(srcString, srcMString, nameof(localOptions.Src), 
                                out srcAddress, out srcMemoryType, inValidation) 
                    ) {
                        if ( !inValidation ) {

                            //  Read the file to array
                            //  Result file and device as the same content
                            byte[] destArray = File.ReadAllBytes((string)Object);
                            length           = GetLength(destArray.Length, (int)destOffset, nameof(destOffset));

                            //  Call the cmp
                            cmpResult = await memDevice.Memcmp(destArray, destOffset,
                                (uint) srcAddress, srcMemoryType, (uint) length,
                                new Progress<int>(UpdateProgress), token);
                        }
                    }
                    else if ( IsFilePath(srcString, srcMString, nameof(localOptions.Src), inValidation) ) {

                        // Object holds a file path here, and that file is compared with the
                        // resolved source file.
                        if ( !inValidation ) cmpResult = FileExtensions.CompareFiles((string)Object, Path.GetFullPath(srcString));
                    }
                    else if ( IsAsciiString(srcString, srcMString, "Input", 
                                                Object, "Input", inValidation) ) {
                        if ( !inValidation ) {
                            srcArray  = Encoding.ASCII.GetBytes(srcString);
                            cmpResult = FileExtensions.CompareFileToArray((string)Object, srcArray);
                        }
                    }
                    else if ( IsDecimalFixedPointValue(srcString, srcMString, "Input", 
                                                          out srcArray, inValidation) ) {

                        if ( !inValidation ) cmpResult = FileExtensions.CompareFileToArray((string)Object, srcArray);
                    }
                    else {
                        throw new ArgumentException("Bad usage");
                    }
                } //  Is Memcmp((Input,FILE|ARRAY), Option=[FILE,TMP*]), [<byte[]|string|decimal fixed point|<FilePath>|(Address,M)>, Length)
                //      *) Options for [<string>|<byte[]|decimal fixed point 32 bits], Length)
                //      FILE/TMP : Designates the file dir to be used to write back to destination in case of address or file path
                else if ( IsInputAsArray(destString, destMString, nameof(localOptions.Dest), inValidation) ) {

                    // The file option is checked for address and array destinations but not for
                    // file destinations.
                    ThrowIfNotValidFileOpt(destFileOpt);

                    // Object is cast before any source test runs, so a non-array input fails here
                    // even during validation.
                    byte[] destArray = (byte[])Object;

                    if ( IsAddress(srcString, srcMString, nameof(localOptions.Src), 
                                   out srcAddress, out srcMemoryType, inValidation) 
                    ) {
                        if ( !inValidation ) {
                            length = GetLength(destArray.Length, (int)destOffset, nameof(destOffset));

                            //  Call the cmp
                            cmpResult = await memDevice.Memcmp(destArray, destOffset,
                                (uint) srcAddress, srcMemoryType, (uint) length,
                                new Progress<int>(UpdateProgress), token);
                        }
                    }
                    else if ( IsFilePath(srcString, srcMString, nameof(localOptions.Src), inValidation) ) {

                        if ( !inValidation ) cmpResult = FileExtensions.CompareFileToArray(Path.GetFullPath(srcString), destArray);
                    }
                    else if ( IsAsciiString(srcString, srcMString, "Input", 
                                            Object, "Input", inValidation) ) {

                        if ( !inValidation ) {
                            srcArray  = Encoding.ASCII.GetBytes(srcString);
                            // Text and decimal sources are compared with the whole input array
                            // through SequenceEqual, so the lengths must match exactly and neither
                            // offset applies.
                            cmpResult = srcArray.SequenceEqual((byte[])Object);
                        }
                    }
                    else if ( IsDecimalFixedPointValue(srcString, srcMString, "Input", 
                                                          out srcArray, inValidation) ) {

                        if ( !inValidation ) cmpResult = srcArray.SequenceEqual((byte[])Object);
                    }
                    else {
                        throw new ArgumentException("Bad usage");
                    }
                }
                else {
                    // The destination matched none of the four kinds.
                    throw new ArgumentException("Bad usage");
                }

                //  In validation no error else error
                //  Force output to be equal to input for next action, whatever the type of input
                if ( !inValidation )
                    if ( !cmpResult ) throw new InvalidOperationException("Objects are not equal");

                // Reaching this line means either validation passed or the comparison found equal
                // content.
                result.ValdiationResult = RuleResult.Valid();
                return result;
            }
            catch ( Exception e ) {
                // In validation, every exception is reported as an invalid rule result carrying
                // its message and does not propagate. This includes "Bad usage" and IO errors.
                if ( inValidation ) {
                    result.ValdiationResult = RuleResult.Invalid(e.Message);
                    return result;
                }
                
                // When performing, the exception is rethrown with its original stack, and the
                // not-equal failure is rethrown the same way.
                throw;
            }
        }
        #endregion

        #region Ctors
        public MemCmpAction() {}
        #endregion
    }
}
