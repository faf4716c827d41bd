/*
 * Converts a data dictionary image to the version expected by the firmware package when the
 * device's version differs. The input is either a file path or a raw byte array. The device and
 * package versions come from the injected "DeviceInformation" and "PackageVersion" objects. When
 * they match, the input passes through unchanged. Otherwise the bytes are parsed at the device's
 * version, converted to the package's version, and written to a randomly named .bin file in
 * WorkingDir. That new file path becomes the result handed to the next action.
 */
using System;
using System.IO;
using System.Composition;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.Actions;
using CalreTec.IO.Ports.SP;
using CalreTec.IO.Ports.SP.CommonStructs;
using CalreTec.Platforms.Device;
using MvvmValidation;

using CalreTec.FirmwareUpgrader.Types;
using CommandLine;

namespace CalreTec.FirmwareUpgrader.Actions
{

    [Serializable]
    [Export(typeof(IArgumentsAction))]
    [ExportMetadata("Name", ActionName)]
    [ExportMetadata("Type", typeof(UpgradeDataDictionaryAction))]
    public class UpgradeDataDictionaryAction : ArgumentsActionBase
    {
        private const string ActionName = "UpgradeDataDictionaryAction";

        public override string Name => ActionName;

        #region Constructors and Destructors

        public UpgradeDataDictionaryAction()
        {
            ArgumentsStruct = new LocalOptions();

            OnObjectCreated();
        }

        #endregion Constructors and Destructors

        [Verb(ActionName)]
        protected class LocalOptions : Options
        {
        }

        protected override Task<object> PerformAsyncInternal(object Object, CancellationToken token)
        {
            var dataDictionaryTcs = new TaskCompletionSource<object>();

            var deviceInformation = (IDeviceInformation)SequentiallyInjectedObjects["DeviceInformation"].Get();

            var packageVersion = (IDeviceInformation)SequentiallyInjectedObjects["PackageVersion"].Get();

            var modelDataDictionaryVersion = deviceInformation.DataDictionaryVersion;
            var packageDataDictionaryVersion = packageVersion.DataDictionaryVersion;

            // The comparison ignores case, so "1.2A" and "1.2a" count as equal and no conversion
            // or file is produced.
            if (modelDataDictionaryVersion.Equals(packageDataDictionaryVersion, StringComparison.InvariantCultureIgnoreCase))
            {
                dataDictionaryTcs.SetResult(Object);
                return dataDictionaryTcs.Task;
            }

            byte[] dataDictionaryArray;
            // A string must name an existing file. Any other input type throws ArgumentException.
            switch (Object)
            {
                case string file:
                {
                    if (File.Exists(file))
                        dataDictionaryArray = File.ReadAllBytes(file);
                    else
                        throw new ArgumentException("Bad file name: " + file, nameof(Object));
                    break;
                }

                case byte[] array:
                    dataDictionaryArray = array;
                    break;

                default:
                    throw new ArgumentException("Argrument can be of string or byte array types", nameof(Object));

            }

            var dataDictionaryFactory = calretec.datadictionary.DataDictionaryFactory.Instance;

            var currentDataDictionaryVersion = deviceInformation.DataDictionaryVersion;
            // The input bytes are read as the version the device currently reports, which is the
            // version being converted from.
            var dataDictionaryObject =
                dataDictionaryFactory.GetDataDictionary(dataDictionaryArray, currentDataDictionaryVersion);

            var convertedDataDictionaryObj = dataDictionaryFactory.
                Convert(dataDictionaryObject, packageVersion.DataDictionaryVersion);

            var convertedDataDictionaryBytes =
                dataDictionaryFactory.DataDictionaryToByteArray(convertedDataDictionaryObj);

            // The random name has its own extension replaced with ".bin", giving something like
            // "k3j2x1ab.bin" under WorkingDir.
            var dataDictionaryFileName = Path.Combine(WorkingDir, Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + ".bin");
            File.WriteAllBytes(dataDictionaryFileName, convertedDataDictionaryBytes);
                
            dataDictionaryTcs = new TaskCompletionSource<object>();
            // The result is the converted file's path, not the original input, so later actions
            // work on the converted image.
            dataDictionaryTcs.SetResult(dataDictionaryFileName);
            return dataDictionaryTcs.Task;
        }

        /// <summary>
        /// Adds nothing to the base rules.
        /// </summary>
        protected override async Task<RuleResult> ArgsValidationRule()
        {
            var result = await base.ArgsValidationRule();

            return result;
        }
    }
}
