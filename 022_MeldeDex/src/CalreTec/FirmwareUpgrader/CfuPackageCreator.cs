/*
 * Builds and unpacks nested zip packages for program configurations. Build saves a configuration
 * into one in-memory zip and zips the files its elements point at into a second. It then wraps
 * both under a folder named after the package in an outer zip. SmartBuild first clones the
 * configuration and shortens rooted file paths in the clone to file names, so the saved
 * configuration matches the entry names of the component zip. Extract does the reverse: it
 * recreates a folder for the package, opens each outer entry as a zip and writes its entries
 * there, reporting progress through fields it shares with ProgressHandler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CalreTec.Delegates.Progress;
using CalreTec.Exceptions;
using CalreTec.Extensions;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using File = System.IO.File;
using CalreTec.ApplicationInfo;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;

namespace CalreTec.FirmwareUpgrader
{
    /// <summary>
    /// Create configuration and matching package files.
    /// </summary>
    public class CfuPackageCreator
    {
        #region Fields

        /// <summary>
        /// The config entry is named from the JSON display string plus the JSON extension, while
        /// the package entries use the zip extension.
        /// </summary>
        private readonly string _configFileExt =
            CalreTecFileExtensionProvider.Instance[CalreTecFileExtension.Json].Extension;

        private readonly string _configFileExtDisp =
            CalreTecFileExtensionProvider.Instance[CalreTecFileExtension.Json].DisplayString;

        private readonly string _packageFileExt =
            CalreTecFileExtensionProvider.Instance[CalreTecFileExtension.Zip].Extension;

        private readonly IProgramConfigurationFactory _configurationFactory;

        /// <summary>
        /// Holds one running byte count per stream copied during Extract; ProgressHandler
        /// overwrites the slot at _currentProgressIndex and reports the sum of all slots.
        /// </summary>
        private readonly List<long> _progressList;

        /// <summary>
        /// Progress sink for the running Extract; ProgressHandler reports nothing while it is null.
        /// </summary>
        private IProgress<int> _callback;

        /// <summary>
        /// Slot of _progressList being filled by the current copy; Extract advances it after each
        /// copy.
        /// </summary>
        private int _currentProgressIndex;
        /// <summary>
        /// Package length given to Extract, used as the total when the summed byte counts are
        /// turned into a percentage.
        /// </summary>
        private long _length;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CfuPackageCreator"/> class.
        /// </summary>
        /// <param name="configurationFactory">The configuration factory.</param>
        public CfuPackageCreator(IProgramConfigurationFactory configurationFactory)
        {
            _configurationFactory = configurationFactory;
            _progressList = new List<long>();
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Builds the specified configuration and package.
        /// </summary>
        /// <param name="oldCfg">The old configuration.</param>
        /// <param name="newCfg">The new configuration.</param>
        /// <param name="packageName">The package (compressed file).</param>
        /// <returns>Stream of the package.</returns>
        public Stream Build(IProgramConfiguration oldCfg, IProgramConfiguration newCfg, string packageName)
        {
            // Save writes into this stream, and CreateToMemoryStream rewinds it before reading, so
            // its position after Save does not matter.
            MemoryStream cfgMemoryStream = new MemoryStream();
            newCfg.Save(cfgMemoryStream);
            MemoryStream zippedConfig = CreateToMemoryStream(new[] {new KeyValuePair<Stream, string>(cfgMemoryStream, _configFileExtDisp + _configFileExt)});
            var relativePathList = new List<string>();
            // Files are read through oldCfg, not newCfg: when called from SmartBuild, oldCfg still
            // holds the full paths needed to open the files, while newCfg holds only file names.
            foreach (ProgramElement element in oldCfg.ProgramElements)
            {
                if (!string.IsNullOrWhiteSpace(element.InputObjectAsFilePath))
                {
                    relativePathList.Add(element.InputObjectAsFilePath);
                }
            }
            // Entries are named by file name only, so C:\fw\a.bin is stored as a.bin.
            MemoryStream zippedPackage = CreateToMemoryStream(relativePathList.ToArray());
            // Both inner zips go under a folder named packageName; for a package Pkg, the
            // component zip is stored as Pkg\Components followed by the zip extension.
            MemoryStream package =
                CreateToMemoryStream(new[]
                {
                    new KeyValuePair<Stream, string>(zippedConfig,
                            packageName + "\\" + string.Format((_configFileExtDisp + _packageFileExt), _configFileExtDisp, _packageFileExt)),
                    new KeyValuePair<Stream, string>(zippedPackage,
                            packageName + "\\" + string.Format(("Components" + _packageFileExt), _packageFileExt))
                });
            return package;
        }

        /// <summary>
        /// Builds the configuration and the package in the folder relativePath.
        /// </summary>
        /// <param name="cfg">The configuration.</param>
        /// <param name="packageName">The package (compressed file).</param>
        /// <param name="relativePath">The package relative path.</param>
        /// <returns>Stream of the package.</returns>
        public Stream SmartBuild(IProgramConfiguration cfg, string packageName, string relativePath)
        {
            // All three arguments are checked before anything is cloned or read from disk.
            if (cfg == null) throw new ArgumentException(@"Configuration can't be null", nameof(cfg));
            if (string.IsNullOrWhiteSpace(packageName)) throw new ArgumentException(@"Package name can't be null or empty", nameof(packageName));
            if (string.IsNullOrWhiteSpace(relativePath)) throw new ArgumentException(@"Relative path name can't be null or empty", nameof(relativePath));
            // Only the clone is rewritten below, so cfg keeps its full paths for reading the files
            // in Build.
            IProgramConfiguration newCfg = _configurationFactory.DeepClone(cfg);
            foreach (ProgramElement element in newCfg.ProgramElements)
            {
                if (!string.IsNullOrWhiteSpace(element.InputObjectAsFilePath))
                {
                    // Only rooted paths for which IsEnvironmentVaribalesPath is false are cut to a
                    // file name, so C:\fw\a.bin becomes a.bin, the same name CreateToMemoryStream
                    // gives its entry; relative paths and the other paths are left as they are.
                    if (!((string)element.InputObject).IsEnvironmentVaribalesPath() && Path.IsPathRooted((string)element.InputObject))
                        element.InputObject = Path.GetFileName(element.InputObjectAsFilePath);
                }
            }
            // cfg supplies the files to zip, and newCfg supplies the configuration that is saved.
            return Build(cfg, newCfg, packageName);
        }

        /// <summary>
        /// Extracts the package from the stream to the storage path.
        /// </summary>
        /// <param name="fileName">The package file name.</param>
        /// <param name="firmwarePackagesStorage">The package destination root path.</param>
        /// <param name="package">Package stream.</param>
        /// <param name="length">Package length.</param>
        /// <param name="callback">Progress callback instance.</param>
        /// <returns>Task.</returns>
        /// <exception cref="BadPackageFileException">BadPackageFileException.</exception>
        public async Task Extract(string fileName, string firmwarePackagesStorage, Stream package, long length,
            IProgress<int> callback = null)
        {
            try
            {
                // Progress state lives in fields shared with ProgressHandler and is reset here, so
                // overlapping Extract calls on one instance would share it.
                _currentProgressIndex = 0;
                _callback = callback;
                _length = length;
                // One buffer is reused for every copy in this call.
                var buffer = new byte[4096]; // 4K is optimum
                // Create Main Directory
                firmwarePackagesStorage = firmwarePackagesStorage + "\\" + Path.GetFileNameWithoutExtension(fileName);
                // Variables are expanded after the file name is appended, so storage
                // %TEMP%\Packages and file Fw1.zip give the expanded form of %TEMP%\Packages\Fw1.
                firmwarePackagesStorage = Environment.ExpandEnvironmentVariables(firmwarePackagesStorage);
                // Any earlier extraction of the same package is removed recursively first.
                if (Directory.Exists(firmwarePackagesStorage))
                    Directory.Delete(firmwarePackagesStorage, true);
                // Waits until the folder is no longer reported, polling every 100 ms up to 100
                // times (about 10 seconds), then gives up with an IOException that the catch below
                // wraps.
                var waitCount = 100;
                while (Directory.Exists(firmwarePackagesStorage))
                {
                    await Task.Delay(100);
                    waitCount--;
                    if (waitCount <= 0)
                        throw new IOException("Failed delete package folder: " + firmwarePackagesStorage);
                }
                Directory.CreateDirectory(firmwarePackagesStorage);
                // The trailing separator keeps the prefix check below from accepting a sibling
                // folder: with root C:\P\Fw1\, the path C:\P\Fw10\x does not match.
                var storageRoot = Path.GetFullPath(firmwarePackagesStorage).TrimEnd('\\', '/') + "\\";
                // The caller's package stream is disposed when extraction ends, on failure too.
                using (package)
                {
                    // Each outer entry is itself read as a zip, as Build writes them.
                    var mainZipStream = new ZipInputStream(package);
                    var mainZipEntry = mainZipStream.GetNextEntry();
                    while (mainZipEntry != null)
                    {
                        var memStream = new MemoryStream();
                        // Opens a slot for this entry; ProgressHandler, called about every 100 ms
                        // during the copy, writes the bytes copied so far into it.
                        _progressList.Add(0);
                        StreamUtils.Copy(mainZipStream, memStream, buffer,
                            ProgressHandler, TimeSpan.FromMilliseconds(100), this, "Progress");
                        _currentProgressIndex++;
                        // The entry is buffered in memory first because ZipFile reads its central
                        // directory and needs a seekable stream.
                        var entryZipFile = new ZipFile(memStream);
                        foreach (ZipEntry zipEntry in entryZipFile)
                        {
                            // Entry names are resolved against the package folder; a name such as
                            // ..\x.dll resolves outside storageRoot, and the check throws instead
                            // of writing.
                            var fullZipPath = Path.GetFullPath(firmwarePackagesStorage + "\\" + zipEntry.Name);
                            if (!fullZipPath.StartsWith(storageRoot, StringComparison.OrdinalIgnoreCase))
                                throw new IOException("Package entry is outside of the package folder: " + zipEntry.Name);
                            var entryZipStream = entryZipFile.GetInputStream(zipEntry);
                            // File.Create replaces any file of the same name already in the
                            // folder.
                            using (var streamWriter = File.Create(fullZipPath))
                            {
                                // Inner copies get a slot but no progress handler, so their slots
                                // stay 0 and only bytes read from the outer package count toward
                                // the percentage.
                                _progressList.Add(0);
                                StreamUtils.Copy(entryZipStream, streamWriter, buffer);
                                _currentProgressIndex++;
                            }
                        }
                        mainZipEntry = mainZipStream.GetNextEntry();
                    }
                }
                // Cleared only on success; after a failure the callback stays assigned until the
                // next Extract.
                _callback = null;
            }
            catch (Exception ex)
            {
                // Every failure, including the IOExceptions above and unreadable zip data, reaches
                // the caller as BadPackageFileException with the original as inner exception.
                string message = "Extarct failure at CFU package creator";
                throw new BadPackageFileException(message, ex);
            }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Handle the progress delegate.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The  <see cref="ICSharpCode.SharpZipLib.Core.ProgressEventArgs"/> instance containing the event data.</param>
        private void ProgressHandler(object sender, ICSharpCode.SharpZipLib.Core.ProgressEventArgs e)
        {
            // e.Processed is cumulative for the current copy, so the slot is overwritten rather
            // than added to.
            _progressList[_currentProgressIndex] = e.Processed;
            // With slots of 3000 and 1000 and _length 8000, this passes 4000 of 8000 to
            // ProgressEventArgs, and its PercentComplete is cast to int and reported.
            long progress = _progressList.Sum();
            if (_callback != null)
            {
                var progressEventArgs = new CalreTec.Delegates.Progress.ProgressEventArgs(progress, _length);
                _callback.Report((int) progressEventArgs.PercentComplete);
            }
        }

        /// <summary>
        /// Creates the zipped stream of the given files.
        /// </summary>
        /// <param name="files">The files.</param>
        /// <returns><see cref="MemoryStream"/> (The stream to zip).</returns>
        public static MemoryStream CreateToMemoryStream(string[] files)
        {
            // Builds a zip in memory from files on disk; an empty array gives an empty archive.
            var outputMemStream = new MemoryStream();
            var zipStream = new ZipOutputStream(outputMemStream);
            foreach (string file in files)
            {
                var fi = new FileInfo(file);
                // Only the file name is kept, so two files with the same name from different
                // folders produce two entries with the same name.
                string entryName = Path.GetFileName(file);
                var newEntry = new ZipEntry(entryName)
                {
                    DateTime = fi.LastWriteTime,
                    Size = fi.Length
                };
                zipStream.PutNextEntry(newEntry);
                var buffer = new byte[4096];
                using (FileStream streamReader = File.OpenRead(file))
                {
                    StreamUtils.Copy(streamReader, zipStream, buffer);
                }
                zipStream.CloseEntry();
            }
            // Closing finishes the archive, writing its central directory, while IsStreamOwner
            // false keeps the memory stream open.
            zipStream.IsStreamOwner = false;
            zipStream.Close();
            // Rewound so the caller reads from the start.
            outputMemStream.Position = 0;
            return outputMemStream;
        }


        /// <summary>
        /// Creates the zipped stream of the given streams.
        /// </summary>
        /// <param name="streams">
        /// List where key is <see cref="Stream"/> and value is the representd inline file name.
        /// </param>
        /// <returns><see cref="MemoryStream"/> (The stream to zip).</returns>
        public static MemoryStream CreateToMemoryStream(KeyValuePair<Stream, string>[] streams)
        {
            // Works like the file overload, but the caller supplies the entry names, which may
            // contain folders, as with Build's packageName prefix.
            var outputMemStream = new MemoryStream();
            var zipStream = new ZipOutputStream(outputMemStream);
            foreach (var inputStreamAndName in streams)
            {
                var stream = inputStreamAndName.Key;
                var entryName = inputStreamAndName.Value;
                // Rewound before reading because the stream may have just been written, as after
                // newCfg.Save.
                stream.Position = 0;
                var newEntry = new ZipEntry(entryName)
                {
                    DateTime = DateTime.Now,
                    Size = stream.Length,

                };
                zipStream.PutNextEntry(newEntry);
                var buffer = new byte[4096];
                StreamUtils.Copy(stream, zipStream, buffer);
                zipStream.CloseEntry();
                // Rewound again so the caller can read or zip the input stream once more.
                stream.Position = 0;
            }
            zipStream.IsStreamOwner = false;
            zipStream.Close();
            outputMemStream.Position = 0;
            return outputMemStream;
        }
        #endregion
    }
}
