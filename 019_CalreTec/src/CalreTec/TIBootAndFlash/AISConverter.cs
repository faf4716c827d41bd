using CalreTec.Extensions;
using System;
using System.Threading;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.ComponentModel;
using TI.UtilLib.Ini;
using System.Threading.Tasks;
using System.Security;

namespace CalreTec.TIBootAndFlash
{
    /// <summary>
    /// Converter class for the porpuse of converting text file (mainly COFF files) to secure image 
    /// using the SecureHexAIS command.
    /// </summary>
    public class AISConverter : IDisposable
    {

        /// <summary>
        /// Error event.
        /// </summary>
        [Obsolete]
        public event EventHandler Error;

        /// <summary>
        /// Something new logged event. 
        /// </summary>
        [Obsolete]
        public event EventHandler AddLog;

        /// <summary>
        /// Conversion done event.
        /// </summary>
        [Obsolete]
        public event EventHandler Done;

        /// <summary>
        /// CEK KEY Length in Bytes
        /// </summary>
        public const int CekKeySize = 32;

        /// <summary>
        /// secureHexAIS command exe file name property.
        /// </summary>
        public string SecureHexAisExeFileName { get; set; }

        /// <summary>
        /// secureHexAIS command ini file name property.
        /// </summary>
        public string SecureHexAisIniFileName
        {
            get
            {
                return _secureHexAisIniFileName;
            }

            set
            {
                _secureHexAisIniFileName = value;
                // The configured ini file is copied to a temp file with a unique name, and all
                // later edits go to the copy, so the source ini is never written. File.Copy throws
                // here if the source file is missing.
                _tmpIniFileName = Path.Combine(
                    Path.GetTempPath(),
                    Guid.NewGuid() +
                    Path.GetExtension(_secureHexAisIniFileName));
                File.Copy(_secureHexAisIniFileName, _tmpIniFileName, true);
                using (var fs = new FileStream(_tmpIniFileName, FileMode.Open, FileAccess.Read))
                {
                    // The ini is parsed from the copy once per assignment. Keys injected later
                    // live in this object until the next assignment replaces it.
                    IniFileObject = new IniFile(fs, _tmpIniFileName);
                }
            }
        }

        /// <summary>
        /// .coff output file property.
        /// </summary>
        public string OutFileName { get; set; }

        /// <summary>
        /// binary output file property.
        /// </summary>
        public string BinFileName { get; set; }

        public string OptionalParams { get; set; }

        /// <summary>
        /// CEK file name (or CEK as secure string) property.
        /// </summary>
        public object CekFileName { get; set; }

        /// <summary>
        /// gets the ini file object.
        /// </summary>
        public IniFile IniFileObject { get; private set; }

        public string UblSysConfigPatch { get; set; }

        public string UblPatchData { get; set; }

        public bool IsCekEncrypted { get; set; }

        private readonly Process _proc;
        private readonly object _lockObject = new object();
        private bool _inProcess;

        /// <summary>
        /// Gets the InProcess property.
        /// </summary>
        public bool InProcess
        {
            get
            {
                lock (_lockObject)
                {
                    return _inProcess;
                }
            }
        }

        private string _secureHexAisIniFileName;
        private string _tmpIniFileName;

        /// <summary>
        /// class default constructor.
        /// </summary>
        public AISConverter()
        {
            // Redirecting stdout and stderr requires UseShellExecute to be false.
            _proc = new Process
            {
                StartInfo =
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError=true,
                    CreateNoWindow = true
                },
                EnableRaisingEvents = true
            };
        }

        /// <summary>
        /// Constructor with secureHexAisExeFileName as property.
        /// </summary>
        /// <param name="secureHexAisExeFileName">the SecureHexAIS.exe file fullpath.</param>
        public AISConverter(string secureHexAisExeFileName)
            :this()
        {
            SecureHexAisExeFileName = secureHexAisExeFileName;
        }

        /// <summary>
        /// Constructor with secureHexAisExeFileName,secureHexAisIniFileName as property.
        /// </summary>
        /// <param name="secureHexAisExeFileName">the SecureHexAIS.exe file fullpath.</param>
        /// <param name="secureHexAisIniFileName">the secure_hex_ais.ini file fullpath.</param>
        public AISConverter(string secureHexAisExeFileName, string secureHexAisIniFileName)
            :this(secureHexAisExeFileName)
        {
            SecureHexAisIniFileName = secureHexAisIniFileName;
        }

        /// <summary>
        /// Constructor with secureHexAisExeFileName, secureHexAisIniFileName, outFileName as properties.
        /// </summary>
        /// <param name="secureHexAisExeFileName">the SecureHexAIS.exe file fullpath.</param>
        /// <param name="secureHexAisIniFileName">the secure_hex_ais.ini file fullpath.</param>
        /// <param name="outFileName">the .coff output file fullpath.</param>
        public AISConverter(string secureHexAisExeFileName, string secureHexAisIniFileName, string outFileName)
            :this(secureHexAisExeFileName,secureHexAisIniFileName)
        {
            OutFileName = outFileName;
        }

        /// <summary>
        /// Constructor with secureHexAisExeFileName, secureHexAisIniFileName, outFileName, binFileName as properties.
        /// </summary>
        /// <param name="secureHexAisExeFileName">the SecureHexAIS.exe file fullpath.</param>
        /// <param name="secureHexAisIniFileName">the secure_hex_ais.ini file fullpath.</param>
        /// <param name="outFileName">the .coff output file fullpath.</param>
        /// <param name="binFileName">the .bin output file fullpath.</param>
        public AISConverter(string secureHexAisExeFileName, string secureHexAisIniFileName, string outFileName, string binFileName)
            :this(secureHexAisExeFileName,secureHexAisIniFileName,outFileName)
        {
            BinFileName = binFileName;
        }
        
        /// <summary>
        /// Constructor with secureHexAisExeFileName, secureHexAisIniFileName, outFileName, binFileName, cekFileName, isCekEncrypted as properties.
        /// </summary>
        /// <param name="secureHexAisExeFileName">the SecureHexAIS.exe file fullpath.</param>
        /// <param name="secureHexAisIniFileName">the secure_hex_ais.ini file fullpath.</param>
        /// <param name="outFileName">the .coff output file fullpath.</param>
        /// <param name="binFileName">the .bin output file fullpath.</param>
        /// <param name="cekFileName">the .hex Cek file fullpath.</param>
        /// <param name="isCekEncrypted">user needs AIS'H' app to pre - packed his CEK Based on His RoT Key and Configuration.</param>
        public AISConverter(string secureHexAisExeFileName, string secureHexAisIniFileName, string outFileName, string binFileName, string cekFileName, bool isCekEncrypted)
            :this(secureHexAisExeFileName, secureHexAisIniFileName, outFileName, binFileName)
        {
            CekFileName = cekFileName;
            IsCekEncrypted = isCekEncrypted;
        }
        
        /// <summary>
        /// start the conversion process.
        /// </summary>
        /// <returns>returns the generated bin file full path in case of success.</returns>
        public async Task<string> StartAsync(CancellationToken token)
        {
            try
            {
                token.ThrowIfCancellationRequested();

                // A second call while a conversion runs is rejected with
                // OperationCanceledException rather than queued.
                if(InProcess)
                    throw new OperationCanceledException("Already in process.");

                var waitEvent = new AutoResetEvent(false);
                InjectCekToIniFile(CekFileName);

                // The tool reads the temp path passed with -ini, so the in-memory ini, including
                // any injected key, must be written back before the process starts.
                File.WriteAllText(_tmpIniFileName, TI.UtilLib.Ini.IniFile.ToString(IniFileObject));
                Exception error = null;

                _proc.OutputDataReceived += (sender, args) =>
                {
                    // A null line marks the end of standard output. Waiting for exit makes
                    // ExitCode readable, and a non-zero code becomes the error, with the code as
                    // its message.
                    if (args.Data == null)
                    {
                        while (!_proc.HasExited) Thread.Sleep(100);
                        if (_proc.ExitCode != 0)
                            error = new Exception(_proc.ExitCode.ToString(CultureInfo.InvariantCulture));
                        waitEvent.Set();
                    }
                    else
                    {
                        AddLog?.Invoke(this, new TiBootAndFlashEventArgs(args.Data));
                    }
                };

                _proc.ErrorDataReceived += (sender, args) =>
                {
                    // Any non-empty stderr line counts as failure and releases the wait even while
                    // the tool still runs; the finally block then kills it.
                    if (string.IsNullOrEmpty(args.Data)) return;
                    error = new Exception(args.Data);
                    waitEvent.Set();
                };

                _proc.Refresh();
                _proc.StartInfo.FileName = "\"" + SecureHexAisExeFileName + "\"";
                // Layout: -ini tempIni -o BinFileName [UblSysConfigPatch] [UblPatchData]
                // OutFileName. An empty patch contributes nothing, since concatenating null yields
                // "", leaving only extra spaces.
                _proc.StartInfo.Arguments = " -ini \"" + _tmpIniFileName + "\" -o \"" + BinFileName + "\" " +
                (!string.IsNullOrEmpty(UblSysConfigPatch) ? "\"" + UblSysConfigPatch + "\"" : null) + " " +
                (!string.IsNullOrEmpty(UblPatchData) ? "\"" + UblPatchData + "\"" : null) + " " + 
                "\"" + OutFileName + "\" ";

                // An image left from an earlier run is removed before the tool writes a new one.
                if (File.Exists(BinFileName)) File.Delete(BinFileName);

                // Cancellation only releases the wait; the throw after the wait turns it into
                // OperationCanceledException.
                var cancelationRegistration = token.Register(() => waitEvent.Set());
                
                try
                {
                    _proc.Start();
                    _proc.BeginOutputReadLine();
                    _proc.BeginErrorReadLine();

                    lock (_lockObject)
                    {
                        _inProcess = true;
                    }

                    // The blocking WaitOne runs on a pool thread, so the caller is not blocked
                    // while the tool runs.
                    await Task.Factory.StartNew(() => waitEvent.WaitOne(), token);

                    token.ThrowIfCancellationRequested();

                    // Error is set from the stdout or stderr handler and is read only after the
                    // wait has been released.
                    if (error != null) throw error;

                    // Output bin file full path name.
                    return BinFileName;
                }
                finally
                {
                    // Runs on success, failure and cancellation alike: the process is killed, the
                    // token registration released and InProcess cleared.
                    stop();
                    cancelationRegistration.Dispose();
                    lock (_lockObject)
                    {
                        _inProcess = false;
                    }
                }
            }
            finally
            {
                // The temp ini can hold the encryption key in plain text, so it is deleted
                // whatever the outcome.
                if (!string.IsNullOrEmpty(_tmpIniFileName))
                    if (File.Exists(_tmpIniFileName)) File.Delete(_tmpIniFileName);
            }
        }

        /// <summary>
        /// dispose override method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void OnError()
        {
            Error?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnDone()
        {
            Done?.Invoke(this, EventArgs.Empty);
        }

        ~AISConverter()
        {
            Dispose(false);
        }

        /// <summary>
        /// Stops the running process and free up all resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The finalizer path skips stop(), so the process is only handled when Dispose is
            // called explicitly.
            if (disposing)
            {
                stop();
            }
        }

        private void stop()
        {
            try
            {
                // Reading Id throws InvalidOperationException if the process was never started;
                // the outer catch swallows it and only the temp ini cleanup runs.
                var pid = _proc.Id;

                try
                {
                    _proc.CloseMainWindow();
                }
                catch (Exception)
                {
                    // ignored
                }

                try
                {
                    _proc.CancelOutputRead();
                }
                catch (Exception)
                {
                    // ignored
                }

                try
                {
                    _proc.CancelErrorRead();
                }
                catch (Exception)
                {
                    // ignored
                }

                try
                {
                    // Kill throws InvalidOperationException when the process has already exited.
                    _proc.Kill();
                }
                catch (InvalidOperationException)
                {
                    // ignored
                }
                catch (Win32Exception)
                {
                    // ignored
                }

                try
                {
                    // Spins until GetProcessById throws ArgumentException, which happens once the
                    // process id no longer exists.
                    while (Process.GetProcessById(pid) != null)
                    {
                    }
                }
                catch (ArgumentException)
                {
                    // ignored
                }
            }
            catch (InvalidOperationException)
            {
                // ignored
            }
            finally
            {
                if (_tmpIniFileName != null && File.Exists(_tmpIniFileName))
                {
                    File.Delete(_tmpIniFileName);
                }
            }
        }

        /// <summary>
        /// A SecureString becomes the key value. A string naming an existing file is used as a key
        /// file. Anything else, including null or a missing path, leaves the ini unchanged.
        /// </summary>
        private void InjectCekToIniFile(object cekFileName)
        {
            try
            {
                var secureStringCekFileName = cekFileName as SecureString;

                var cekFileNameAsString = cekFileName as string;

                if (secureStringCekFileName == null && !File.Exists(cekFileNameAsString))
                {
                    return;
                }

                if (secureStringCekFileName != null)
                {
                    HandleSecureStringFileName((SecureString)cekFileName);
                    return;
                }

                HandleStringCekFileName(cekFileNameAsString);
            }
            catch (InvalidCastException)
            {
                // ignore no support for wrong type provided
            }
        }

        private void HandleSecureStringFileName(SecureString cekFileName)
        {
            var insecureString = cekFileName.ConvertToUnsecureString();

            // An empty secure key is rejected instead of writing an empty ENCRYPTIONKEY.
            if (string.IsNullOrEmpty(insecureString))
            {
                throw new Exception("Cek provided is empty");
            }

            IniFileObject.InsertValue("SECURITY", "ENCRYPTIONKEY",  insecureString);
        }

        private void HandleStringCekFileName(string cekFileName)
        {
            // A plain key file's contents go into ENCRYPTIONKEY. A pre-packed key is passed by
            // file name as GENKEYHEADERFILENAME instead.
            if (!IsCekEncrypted)
            {
                IniFileObject.InsertValue("SECURITY", "ENCRYPTIONKEY", File.ReadAllText(cekFileName));
            }
            else
            {
                IniFileObject.InsertValue("SECURITY", "GENKEYHEADERFILENAME", cekFileName);
            }
        }
    }
}
