/*
 * Copies bytes between device memory, files, the step input and literal values, running once to
 * validate the arguments and again to perform the copy. The destination kind decides the path: a
 * device address destination receives bytes through the injected memory interface, while file
 * path, input file and input array destinations first gather the source bytes into one array. That
 * array is then written to the named file, written to a new randomly named file in the working
 * directory, or handed on as the step's output. For file destinations the written path becomes the
 * output. Validation never uses the device and turns any exception into an invalid rule result.
 */
using System;
using System.Composition;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CommandLine;
using CalreTec.Actions;
using CalreTec.IO.Ports.SP.CommonStructs;
using MvvmValidation;

namespace CalreTec.IO.MemDotH {
    /// <summary>
    /// Exported as an arguments action carrying the name and type metadata, and bound to a
    /// command-line verb named after the class.
    /// </summary>
    [Serializable]
    [Export(typeof(IArgumentsAction))]
    [ExportMetadata("Name", ActionName)]
    [ExportMetadata("Type",typeof(MemCpyAction))]
    [Verb(nameof(MemCpyAction))]
    public class MemCpyAction : MemCpyOrCmpActionBase {
        /// <summary>
        /// The Name property and the export metadata share this constant.
        /// </summary>
        private const string ActionName = "Memory copy";

        #region Properties
        public override string Name => ActionName;
        #endregion

        #region Protected_Function
        /// <summary>
        /// Object is the step input, and it stays the ReturnObject unless a file or array
        /// destination replaces it. Validation only checks which destination and source kinds
        /// match.
        /// </summary>
        protected override async Task<ValdiateOrPerformResult> ValidateOrPerform(object Object, CancellationToken token, bool inValidation) {
            var result = new ValdiateOrPerformResult() {
                ReturnObject = Object
            };

            // This cast runs before the try block, so a wrong argument type throws even during
            // validation instead of becoming an invalid result.
            var localOptions = (LocalOptions)ArgumentsStruct;

            //   Environment variable are expanded here if any
            try {
                // ExpandEnvironmentVariables throws on null, so the empty catch keeps an unset
                // value unchanged for the kind tests to reject.
                localOptions.Dest = Environment.ExpandEnvironmentVariables(localOptions.Dest);
            }
            catch { }
            try {
                localOptions.Src = Environment.ExpandEnvironmentVariables(localOptions.Src);
            }
            catch { }

            // These are local copies of the options. Each M string goes with its value into every
            // kind test below.
            string destString = localOptions.Dest;
            string destMString = localOptions.DestM;
            string destFileOpt = localOptions.DestFileOpt;

            string srcString = localOptions.Src;
            string srcMString = localOptions.SrcM;
            // The offset is kept as an int because GetLength and Buffer.BlockCopy take ints, and
            // it is cast to uint only for device calls.
            int srcOffset = localOptions.SrcOffset;
            // Whichever source branch runs fills this array. The file, input-file and array
            // destinations consume it after their branch, while the address destination hands its
            // bytes straight to the device.
            byte[] srcArray = null;

            //  In case an object is injected in case of CompareTo for example
            IDeviceMemoryInterface memDevice = null;
            // The device is fetched only when performing, so memDevice stays null during
            // validation, and every call on it is guarded the same way.
            if ( !inValidation ) {
                memDevice = (IDeviceMemoryInterface)SequentiallyInjectedObjects["MemDotH"].Get();
            }

            // Each check that can reject the options sits inside this try, so validation can
            // report the exception as a message.
            try {
                int length;
                int srcAddress;
                MemoryType srcMemoryType;

                //  Is Memcpy((Address,M), (Address,M), Length)
                //            (Address,M) (<byte[]|<FileName>|string|decimal fixed point>, Offset, Length)
                if ( IsAddress(destString, destMString, nameof(localOptions.Dest), out int destAddress, out MemoryType destMemoryType, inValidation) ) {

                    // The file option is checked for address and array destinations but not for a
                    // file path destination.
                    ThrowIfNotValidFileOpt(destFileOpt);

                    // Address to address is copied inside the device, and the parameterless
                    // GetLength bounds the copy because no array is involved.
                    if ( IsAddress(srcString, srcMString, nameof(localOptions.Src), out srcAddress, out srcMemoryType, inValidation) ) {

                        length   = GetLength();

                        if ( !inValidation ) {
                            //  Call the cpy
                            await memDevice.Memcpy((uint) destAddress, destMemoryType,
                                                   (uint) srcAddress, srcMemoryType,
                                                   (uint) length,
                                                   new Progress<int>(UpdateProgress), token);
                        }

                    }
                    else if ( IsFilePath(srcString, srcMString, nameof(localOptions.Src), inValidation) ) {

                        // The source file is read even during validation, so a file that cannot be
                        // read already fails validation.
                        srcArray = File.ReadAllBytes(srcString);
                        // GetLength receives the array size and the int offset. The result and the
                        // offset are cast to uint only for the device call.
                        length   = GetLength(srcArray.Length, srcOffset, nameof(srcOffset));

                        if ( !inValidation ) {
                            //  Call the cpy
                            await memDevice.Memcpy((uint) destAddress, destMemoryType, srcArray, (uint) srcOffset, (uint) length,
                                                   new Progress<int>(UpdateProgress), token);
                        }
                    }
                    else if ( IsInputAsFile(srcString, srcMString, nameof(localOptions.Src),
                                            Object, "Input", inValidation) ) {

                        if ( !inValidation ) {

                            // The input file is read only when performing, because its path comes
                            // from Object.
                            srcArray = File.ReadAllBytes((string)Object);
                            length   = GetLength(srcArray.Length, srcOffset, nameof(srcOffset));

                            //  Call the cpy
                            await memDevice.Memcpy((uint) destAddress, destMemoryType, srcArray, (uint) srcOffset, (uint) length,
                                                   new Progress<int>(UpdateProgress), token);
                        }

                    }
                    else if ( IsInputAsArray(srcString, srcMString, "Input",
                                             Object, "Input", inValidation) ) {

                        if ( !inValidation ) {

                            // A non-array input makes this cast throw, but only at perform time.
                            srcArray = (byte[])Object;
                            length   = GetLength(srcArray.Length, srcOffset, nameof(srcOffset));
 
                            //  Call the cpy
                            await memDevice.Memcpy((uint) destAddress, destMemoryType, srcArray, (uint) srcOffset, (uint) length,
                                                   new Progress<int>(UpdateProgress), token);
                        }
                    }
                    else if ( IsAsciiString(srcString, srcMString, "Input",
                                            Object, "Input", inValidation) ) {

                        if ( !inValidation ) {
                            
                            // A text source is written as ASCII bytes from the offset to its end; the
                            // length option is not used.
                            srcArray = Encoding.ASCII.GetBytes(srcString);
                            // Example: the text "HELLO" with an offset of 2 gives 5 bytes and a
                            // length of 3, so "LLO" is written at the destination address.
                            length   = srcArray.Length - srcOffset;

                            //  Call the cpy
                            await memDevice.Memcpy((uint) destAddress, destMemoryType, srcArray, (uint) srcOffset, (uint) length,
                                                   new Progress<int>(UpdateProgress), token);
                        }
                    }
                    else if ( IsDecimalFixedPointValue(srcString, srcMString, "Input",
                                                       out srcArray, inValidation) ) {

                        if ( !inValidation ) {
                            // A parsed decimal fixed point value is written in full, and the
                            // length option is not consulted.
                            length = srcArray.Length;

                            //  Call the cpy
                            await memDevice.Memcpy((uint) destAddress, destMemoryType, srcArray, (uint) srcOffset, (uint) length,
                                                   new Progress<int>(UpdateProgress), token);
                        }
                    }
                    else {

                        // No source kind matched for an address destination. In validation this
                        // message becomes the invalid result.
                        throw new ArgumentException("Bad usage");
                    }

                }//   Memcpy((FilePath,Option=[FILE],OffsetDest,Length), (Address,M,), <[Output=[FILE|ARRAY]]|Option=[FILE,TMP*]> )
                //      OffsetDest : Offset after the memcpy, see statement */
                //      *) Options for [<Input..>|<string>|<decimal fixed point 32bits>|<FileName>], Offset, Length)
                //      FILE/TMP : Designates the file dir to be used to write back to destination in case of address or file path
                else if ( IsFilePath(destString, destMString, nameof(localOptions.Dest), inValidation) ) {

                    // For a file path destination, each source is first gathered into srcArray,
                    // and the array is written to the file after this branch.
                    if ( IsAddress(srcString, srcMString, nameof(localOptions.Src), out srcAddress, out srcMemoryType, inValidation) ) {

                        // When performing, the device returns a new array holding length bytes
                        // read from the source address.
                        length   = GetLength();

                        if ( !inValidation ) {

                            //  Call the cpy
                            //  Result file and device as the same content
                            srcArray = await memDevice.Memcpy((uint) srcAddress, srcMemoryType, (uint) length,
                                                          new Progress<int>(UpdateProgress), token);
                        }
                    }
                    else if ( IsFilePath(srcString, srcMString, nameof(localOptions.Src), inValidation) ) {

                        if ( !inValidation ) {

                            // The source file is read only when performing, and its bytes from the
                            // offset onward are sliced into srcArray.
                            byte[] srcTmpArray = File.ReadAllBytes(srcString);
                            length             = GetLength(srcTmpArray.Length, srcOffset, nameof(srcOffset));

                            // Example: for a 10-byte file with an offset of 4 and a length of 6
                            // from GetLength, bytes 4 to 9 land at index 0 of a new 6-byte array.
                            // BlockCopy throws if the offset plus the length passes the end of the
                            // source.
                            srcArray = new byte[length];
                            Buffer.BlockCopy(srcTmpArray, srcOffset, srcArray, 0, length);
                        }
                    }
                    else if ( IsInputAsFile(srcString, srcMString, "Input", inValidation) ) {

                        if ( !inValidation ) {

                            // This uses the same slicing as the file path source, but reads the
                            // file named by Object.
                            byte[] srcTmpArray = File.ReadAllBytes((string)Object);
                            length             = GetLength(srcTmpArray.Length, srcOffset, nameof(srcOffset));

                            srcArray = new byte[length];
                            Buffer.BlockCopy(srcTmpArray, srcOffset, srcArray, 0, length);
                        }
                    }
                    else if ( IsInputAsArray(srcString, srcMString, "Input", inValidation) ) {

                        if ( !inValidation ) {

                            // The slice goes into a new array, so the written file never shares
                            // storage with the input array.
                            byte[] srcTmpArray = (byte[])Object;
                            length             = GetLength(srcTmpArray.Length, srcOffset, nameof(srcOffset));

                            srcArray = new byte[length];
                            Buffer.BlockCopy(srcTmpArray, srcOffset, srcArray, 0, length);
                        }
                    }
                    else if ( IsAsciiString(srcString, srcMString, "Input", 
                                            Object, "Input", inValidation) ) {

                        if ( !inValidation ) {

                            byte[] srcTmpArray = Encoding.ASCII.GetBytes(srcString);
                            // An offset past the end of the text makes this length negative, and
                            // the allocation below then throws OverflowException.
                            length             = srcTmpArray.Length - srcOffset;

                            srcArray = new byte[length];
                            // The length runs from the offset to the end of the string.
                            Buffer.BlockCopy(srcTmpArray, srcOffset, srcArray, 0, length);
                        }
                    }
                    else if ( IsDecimalFixedPointValue(srcString, srcMString, "Input", 
                                                out srcArray, inValidation) ) {
                        //  Options not used
                        srcArray = srcArray;
                    }
                    else {

                        // The source matched none of the kinds accepted for a file path
                        // destination.
                        throw new ArgumentException("Bad usage");
                    }


                    // The destination file is written only when performing, because validation
                    // stops after the source test.
                    if ( !inValidation ) {

                        //  Default is file path as input
                        string filePath = GetFilePathInCaseFileOpt(destString);

                        //  Check that directory is existing for jason file of the step
                        if ( !Directory.Exists(Path.GetDirectoryName(filePath)) ) 
                            Directory.CreateDirectory(Path.GetDirectoryName(filePath) ?? throw new InvalidOperationException("File path can't be a NULL when File option is choosen"));

                        // WriteAllBytes creates the file or overwrites it, so an existing file at
                        // this path is replaced.
                        File.WriteAllBytes(filePath, srcArray);

                        result.ReturnObject = filePath;    //   Dest always overload... limitation but we don't have JESON place for a file
                    }
                }
                //  Is Memcpy((Input,FILE|ARRAY), (Address,M), Option=[FILE,TMP*])
                else if ( IsInputAsFile(destString, destMString, nameof(localOptions.Dest), inValidation) ) {

                    // For an input file destination, the bytes go to a new file. This branch has
                    // no input-file or input-array source, so those combinations end in "Bad
                    // usage".
                    if ( IsAddress(srcString, srcMString, nameof(localOptions.Src), 
                                    out srcAddress, out srcMemoryType, inValidation) ) {

                        // An address source is bounded only by the parameterless GetLength, since
                        // no array exists yet.
                        length   = GetLength();

                        if ( !inValidation ) {

                            //  Call the cpy
                            srcArray = await memDevice.Memcpy((uint) srcAddress, srcMemoryType, (uint) length,
                                                          new Progress<int>(UpdateProgress), token);
                        }

                    }
                    else if ( IsFilePath(srcString, srcMString, nameof(localOptions.Src), inValidation) ) {

                        // The source file is sliced from the offset exactly as in the file path
                        // destination.
                        if ( !inValidation ) {

                            byte[] srcTmpArray = File.ReadAllBytes(srcString);
                            length             = GetLength(srcTmpArray.Length, srcOffset, nameof(srcOffset));

                            srcArray = new byte[length];
                            Buffer.BlockCopy(srcTmpArray, srcOffset, srcArray, 0, length);
                        }
                    }
                    else if ( IsAsciiString(srcString, srcMString, "Input", 
                                                 Object, "Input", inValidation) ) {

                        // Text is sliced from the offset to its end, so an offset past the end
                        // throws when the array is allocated.
                        if ( !inValidation ) {

                            byte[] srcTmpArray = Encoding.ASCII.GetBytes(srcString);
                            length             = srcTmpArray.Length - srcOffset;

                            srcArray = new byte[length];
                            Buffer.BlockCopy(srcTmpArray, srcOffset, srcArray, 0, length);
                        }
                    }
                    else if ( IsDecimalFixedPointValue(srcString, srcMString, "Input", 
                                                out srcArray, inValidation) ) {
                        //  Options not used
                        srcArray = srcArray;
                    }
                    else {

                        throw new ArgumentException("Bad usage");
                    }

                    // The working directory is created if needed before the new file is written
                    // into it.
                    if ( !inValidation ) {

                        //  Check that directory is existing for jason file of the step
                        CreateWorkingDirIfNotExist();

                        //  File Path is unique
                        string file = Path.Combine(WorkingDir, Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) 
                                                                        + SupportedFileExt);
                        // The name comes from Path.GetRandomFileName with its extension replaced
                        // by SupportedFileExt, so each run writes a separate file in WorkingDir.
                        File.WriteAllBytes(file, srcArray);

                        // The next step receives the path of the new file instead of the original
                        // input.
                        result.ReturnObject = file;
                    }
                }
                //  Memcpy((Input, ARRAY), (Address,M,), <Input=[ARRAY|FILE], Option=[FILE,TMP*]>, Offset, Length)
                //      *) Options for ...<Input>|<string>|<decimal fixed point 32bits>|<FileName>, Offset, Length)
                //      FILE/TMP : Designates the file dir to be used to write back to destination in case of address or file path
                else if ( IsInputAsArray(destString, destMString, nameof(localOptions.Dest), inValidation) ) {

                    // The file option is validated here just as it is for an address destination.
                    ThrowIfNotValidFileOpt(destFileOpt);

                    if ( IsAddress(srcString, srcMString, nameof(localOptions.Src),
                                   out srcAddress, out srcMemoryType, inValidation) ) {

                        // An address source is bounded only by the parameterless GetLength.
                        length   = GetLength();

                        if ( !inValidation ) {
                            //  Call the cpy
                            srcArray = await memDevice.Memcpy((uint) srcAddress, srcMemoryType, (uint) length,
                                                          new Progress<int>(UpdateProgress), token);
                        }

                    }
                    else if ( IsFilePath(srcString, srcMString, nameof(localOptions.Src), inValidation) ) {

                        if ( !inValidation ) {

                            byte[] srcTmpArray = File.ReadAllBytes(srcString);
                            length             = GetLength(srcTmpArray.Length, srcOffset, nameof(srcOffset));

                            srcArray = new byte[length];
                            Buffer.BlockCopy(srcTmpArray, srcOffset, srcArray, 0, length);
                        }
                    }
                    else if ( IsAsciiString(srcString, srcMString, "Input", 
                                                    Object, "Input", inValidation) ) {

                        if ( !inValidation ) {

                            byte[] srcTmpArray = Encoding.ASCII.GetBytes(srcString);
                            length             = srcTmpArray.Length - srcOffset;

                            srcArray = new byte[length];
                            Buffer.BlockCopy(srcTmpArray, srcOffset, srcArray, 0, length);
                        }
                    }
                    else if ( IsDecimalFixedPointValue(srcString, srcMString, "Input", 
                                                    out srcArray, inValidation) ) {
                        //  Options not used
                        srcArray = srcArray;
                    }
                    else {

                        throw new ArgumentException("Bad usage");
                    }

                    // The gathered bytes become the output themselves, so nothing is written to
                    // disk for an array destination.
                    if ( !inValidation )
                        result.ReturnObject = srcArray;
                }

                else {
                    // The destination matched none of the four kinds.
                    throw new ArgumentException("Bad usage");
                }

                // Reaching this line means either validation passed or the copy completed without
                // an exception.
                result.ValdiationResult = RuleResult.Valid();
                return result;
            }
            catch ( Exception e ) {
                // In validation, every exception, including "Bad usage", IO errors and cast
                // failures, is reported as an invalid rule result carrying its message.
                if ( inValidation ) {
                    result.ValdiationResult = RuleResult.Invalid(e.Message);
                    return result;
                }
                
                // When performing, the exception is rethrown with its original stack.
                throw;
            }
        }
        #endregion

        #region Ctors
        public MemCpyAction() {}
        #endregion
    }
}
