/*
 * Wraps any IDevice for WPF binding. The device-information properties read straight through
 * Model.DeviceInformation, while the error text and an OK flag derived from it are held locally.
 * The constructor subscribes to the device's PropertyChanged and re-raises the dependent view
 * model names, so bindings refresh although those properties have no backing field. An error is
 * shown as the exception's own Message, with no translation.
 */
using System;
using System.Windows;
using CalreTec.FirmwareUpgrader.Devices;
using static CalreTec.Platforms.CalreTecDeviceModel;
using CalreTec.Platforms.Device.Properties;
using CalreTec.Serialization;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace MeldeDex.ViewModel
{
    public class DeviceViewModel : ViewModelBase
    {
        #region Properties

        public const string DeviceImagePropertyName = "DeviceImage";
        public const string SerialNumberPropertyName = "SerialNumber";
        public const string FirmwareDisplayNamePropertyName = "FirmwareDisplayName";
        public const string FirmwareVersionPropertyName = "FirmwareVersion";
        public const string ModelVersionPropertyName = "ModelVersion";
        public const string LastErrorPropertyName = "LastError";
        public const string StatusPropertyName = "Status";
        /// <summary>
        /// Computed from the model type on each read, so it is refreshed only through the
        /// DeviceImage notification sent on DeviceInformation changes.
        /// </summary>
        public Uri DeviceImage => GetImageUri(Model.DeviceInformation.ModelType);
        public IDevice Model { get; }
        public string SerialNumber => Model.DeviceInformation.SerialNumber;

        public string FirmwareDisplayName => Model.DeviceInformation.FirmwareDisplayName;

        public string FirmwareVersion => Model.DeviceInformation.FirmwareVersion;

        public string ModelVersion => Model.DeviceInformation.ModelVersion;

        public string LastError
        {
            get { return _lastError; }
            set
            {
                if (_lastError == value)
                    return;

                // Any text other than exactly "OK" clears Status. Status is raised before
                // LastError because it is set first.
                Status = value == "OK";
                _lastError = value;

                RaisePropertyChanged(LastErrorPropertyName);
            }
        }

        private string _lastError = "OK";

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

        /// <summary>
        /// Starts true to agree with the initial "OK" error text.
        /// </summary>
        private bool _status = true;

        #endregion

        #region Constructors

        public DeviceViewModel(IDevice model)
        {
            Model = model;
            Model.PropertyChanged += (s, args) =>
            {
                if (args.PropertyName == LastErrorPropertyName)
                {
                    // A null LastError, or one with a null Message, maps to "OK", which sets
                    // Status back to true.
                    LastError = Model.LastError?.Message ?? "OK";
                }
                else if (args.PropertyName == "DeviceInformation")
                {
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
        /// Returns a pack URI only for the two listed model types, which share one image; every
        /// other type gives null.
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

        #endregion
    }
}
