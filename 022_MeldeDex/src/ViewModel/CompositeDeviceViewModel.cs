/*
 * Wraps a CompositeDevice for WPF binding. The device-information properties read straight through
 * Model.DeviceInformation, and the licence figures are forwarded to a LicenseInfoViewModel built
 * from the same device. The error text and an OK flag derived from it are held locally. One
 * PropertyChanged handler, attached in the constructor, turns each device notification into the
 * view model's own change notifications, so bindings refresh even though most properties have no
 * backing field. Exceptions reported by the device are turned into display text by
 * ExcpetioToMessage before they are stored in LastError.
 */
using System;
using System.Windows;
using CalreTec.Dictionary.Resources;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using static CalreTec.Platforms.CalreTecDeviceModel;
using CalreTec.Platforms.Device.Properties;
using CalreTec.Serialization;
using CalreTec.Types;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Mouse = System.Windows.Input.Mouse;

namespace MeldeDex.ViewModel
{
    public class CompositeDeviceViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// These names are passed to RaisePropertyChanged. LastError and ServerLicense also match
        /// the names the device raises, and the constructor's handler compares incoming names
        /// against them.
        /// </summary>
        public const string DeviceImagePropertyName = "DeviceImage";
        public const string SerialNumberPropertyName = "SerialNumber";
        public const string FirmwareDisplayNamePropertyName = "FirmwareDisplayName";
        public const string FirmwareVersionPropertyName = "FirmwareVersion";
        public const string ModelVersionPropertyName = "ModelVersion";
        public const string LastErrorPropertyName = "LastError";
        public const string StatusPropertyName = "Status";
        public const string CurrentMeasurementsCountPropertyName = "CurrentMeasurementsCount";
        public const string MeasurementCountPropertyName = "MeasurementCount";
        public const string LicenceStatusPropertyName = "LicenceStatus";
        public const string ServerLicenceStatusPropertyName = "ServerLicenceStatus";
        public const string ServerLicensePropertyName = "ServerLicense";

        /// <summary>
        /// Recomputed from the current model type on every read, so bindings only see a new image
        /// when DeviceImage is raised after a DeviceInformation notification.
        /// </summary>
        public Uri DeviceImage => GetImageUri(Model.DeviceInformation.ModelType);
        public CompositeDevice Model { get; }
        public string SerialNumber => Model.DeviceInformation.SerialNumber;

        public string FirmwareDisplayName => Model.DeviceInformation.FirmwareDisplayName;

        public string FirmwareVersion => Model.DeviceInformation.FirmwareVersion;

        public string ModelVersion => Model.DeviceInformation.ModelVersion;

        /// <summary>
        /// Holds "OK" when the device has no error, otherwise text from ExcpetioToMessage. Setting
        /// an equal value returns early, so no notifications fire.
        /// </summary>
        public string LastError
        {
            get { return _lastError; }
            set
            {
                if (_lastError == value)
                    return;
	        
                // Status is set before the field, so its change notification goes out before
                // LastError's. Any text other than exactly "OK", for example the text produced for
                // an IOException, makes Status false.
                Status = value == "OK";
                _lastError = value;

                RaisePropertyChanged(LastErrorPropertyName);
            }
        }

        private string _lastError = "OK";

        /// <summary>
        /// True while LastError is "OK". It starts true to agree with the initial "OK" text and is
        /// only set through LastError here.
        /// </summary>
        public bool Status
        {
            get { return _status; }
            set
            {
                if (_status == value)
                    return;

                _status = value;
                RaisePropertyChanged(StatusPropertyName);
            }
        }

        private bool _status = true;

        /// <summary>
        /// Licence values are computed by LicenseInfoViewModel. This class only forwards them and
        /// raises their names when the device reports status, licence or server licence changes.
        /// </summary>
        public bool LicenceStatus => _licenseInfoVm.LicenceStatus;

        public bool ServerLicenceStatus => _licenseInfoVm.ServerLicenceStatus;

        /// <summary>
        /// Initialised in the constructor from the device model's IsDeviceSupportsLicense. It
        /// raises the literal name "LicenceSupported", which has no constant.
        /// </summary>
        public bool LicenceSupported
        {
            get { return _licenceSupported; }
            set
            {
                if (_licenceSupported == value)
                    return;

                _licenceSupported = value;
                RaisePropertyChanged("LicenceSupported");
            }
        }

        private bool _licenceSupported = true;

        public string CurrentMeasurementsCount => _licenseInfoVm.CurrentMeasurementsCount;

        public string MeasurementCount => _licenseInfoVm.MeasurementCount;

        public string ServerLicense => _licenseInfoVm.ServerLicense;

        #endregion

        private LicenseInfoViewModel _licenseInfoVm;

        #region Constructors

        public CompositeDeviceViewModel(CompositeDevice model)
        {
            Model = model;
            // The licence view model is built from the same device instance, so both read the same
            // state.
            _licenseInfoVm = new LicenseInfoViewModel(model);
            LicenceSupported = model.Model.IsDeviceSupportsLicense;
            // The handler runs synchronously on the thread that raises the device's
            // PropertyChanged. Each branch maps one device property name to the view model names
            // that depend on it.
            Model.PropertyChanged += (s, args) =>
            {
                if (args.PropertyName == LastErrorPropertyName)
                {
                    // A null device error resets the text to "OK", which also sets Status back to
                    // true.
                    LastError = (Model.LastError == null) ?  "OK" :  ExcpetioToMessage(Model.LastError);
                }
                else if (args.PropertyName == "DeviceStatus")
                {
                    // A DeviceStatus change re-announces the current count and both licence flags,
                    // but not MeasurementCount or ServerLicense.
                    RaisePropertyChanged(CurrentMeasurementsCountPropertyName);
                    RaisePropertyChanged(LicenceStatusPropertyName);
                    RaisePropertyChanged(ServerLicenceStatusPropertyName);
                }
                else if (args.PropertyName == "DeviceLicense")
                {
                    // The backing field is written directly, so this path raises no
                    // LicenceSupported notification.
                    _licenceSupported = Model.Model.IsDeviceSupportsLicense;
                    RaisePropertyChanged(MeasurementCountPropertyName);
                    RaisePropertyChanged(LicenceStatusPropertyName);
                    RaisePropertyChanged(ServerLicenceStatusPropertyName);
                }
                else if (args.PropertyName == ServerLicensePropertyName)
                {
                    RaisePropertyChanged(ServerLicensePropertyName);
                    RaisePropertyChanged(LicenceStatusPropertyName);
                    RaisePropertyChanged(ServerLicenceStatusPropertyName);
                }
                else if (args.PropertyName == "DeviceInformation")
                {
                    // All properties derived from DeviceInformation, including the image, are
                    // re-announced together because they share one source object.
                    RaisePropertyChanged(SerialNumberPropertyName);
                    RaisePropertyChanged(FirmwareDisplayNamePropertyName);
                    RaisePropertyChanged(FirmwareVersionPropertyName);
                    RaisePropertyChanged(ModelVersionPropertyName);
                    RaisePropertyChanged(DeviceImagePropertyName);
                }
            };
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Maps the model type to a pack URI inside the CalreTec.WPF assembly. The two listed types
        /// share one image, and every other type yields null.
        /// </summary>
        private Uri GetImageUri(DeviceModelType type)
        {
            string uriString = null;
            switch (type)
            {
                case DeviceModelType.Vsm700seriesOld:
                    uriString = "pack://application:,,,/CalreTec.WPF;component/Resources/Images/CalreTec/png/VSM.png";
                    break;
                case DeviceModelType.Vsm950seriesOld:
                    uriString = "pack://application:,,,/CalreTec.WPF;component/Resources/Images/CalreTec/png/VSM.png";
                    break;
            }
            return !string.IsNullOrEmpty(uriString) ? new Uri(uriString, UriKind.Absolute) : null;
        }

        /// <summary>
        /// Converts a device exception to display text. An IOException keeps its message only when
        /// it contains "Device was unplugged", otherwise it is replaced by a fixed reconnect
        /// prompt. An AggregateException is unwrapped. Anything else shows its own Message.
        /// </summary>
        private static string ExcpetioToMessage(Exception e)
        {
            string ret = null;
            if (e is System.IO.IOException)
            {
                ret = (e.Message.Contains("Device was unplugged")) ? e.Message :  "Device stopped responding, recconect the device";
            }

            else if (e is AggregateException)
            {
                // Only InnerExceptions[0] is used, recursively, so nested aggregates unwrap to
                // their first non-aggregate exception; an aggregate holding an IOException
                // therefore gets the IOException handling.
                ret = ExcpetioToMessage((e as AggregateException).InnerExceptions[0]);
            }
            else
            {
                ret = e.Message;
            }

            return ret;
        }

        #endregion
    }
}
