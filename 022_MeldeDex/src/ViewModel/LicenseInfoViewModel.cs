/*
 * Presents the licence figures of a CompositeDevice as text for binding: the allowed measurement
 * count, the current count and the server licence count. Two flags tell whether the current count
 * is still below each limit. The device licence, device status and server licence are copied into
 * the smaller view models, and their numbers are converted to and from strings, with "Unlimited"
 * for counts of int.MaxValue or more and "-" for unknown. A handler on the device's
 * PropertyChanged refreshes the matching copy when DeviceLicense, DeviceStatus or ServerLicense
 * changes, and then announces both flags again.
 */
using CalreTec.Extensions;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CalreTec.FirmwareUpgrader.Types.Device;
using GalaSoft.MvvmLight;

namespace MeldeDex.ViewModel
{
    public class LicenseInfoViewModel : ViewModelBase
    {
        public const string CurrentMeasurementsCountPropertyName = "CurrentMeasurementsCount";
        public const string MeasurementCountPropertyName = "MeasurementCount";
        public const string ServerLicensePropertyName = "ServerLicense";
        public const string LicenceStatusPropertyName = "LicenceStatus";
        public const string ServerLicenceStatusPropertyName = "ServerLicenceStatus";
        const string unlimited = "Unlimited";
        const string noNumber = "-";
        /// <summary>
        /// Of the server licence copy, only MeasurementCount is read here.
        /// </summary>
        DeviceLicenseViewModel _deviceLicenseVM;
        DeviceStatusInfoViewModel _deviceStatusInfoVM;
        DeviceLicenseViewModel _serverLicenseVM;


        public CompositeDevice Model { get; set; }

        public string CurrentMeasurementsCount
        {
            get
            {
                // A null count means the status is unknown and shows as "-".
                if (!_deviceStatusInfoVM.CurrentMeasurementsCount.HasValue)
                    return noNumber;
                else
                    return _deviceStatusInfoVM.CurrentMeasurementsCount.ToString();
            }
            set
            {
                uint tmp;
                // "12" stores 12 and "-" stores null; any other text changes nothing.
                if (uint.TryParse(value, out tmp))
                    _deviceStatusInfoVM.CurrentMeasurementsCount = tmp;
                else if (noNumber.Equals(value))
                    _deviceStatusInfoVM.CurrentMeasurementsCount = null;
            }
        }

        public string MeasurementCount
        {
            get
            {
                // Counts at or above int.MaxValue show as "Unlimited": for example 4294967295
                // shows "Unlimited" and 500 shows "500".
                if (_deviceLicenseVM.MeasurementCount >= int.MaxValue)
                    return unlimited;
                else
                    return _deviceLicenseVM.MeasurementCount.ToString();
            }
            set
            {
                uint tmp;
                // "Unlimited" is stored as int.MaxValue, which the getter turns back into the same
                // text.
                if (uint.TryParse(value, out tmp))
                    _deviceLicenseVM.MeasurementCount = tmp;
                else if (unlimited.Equals(value))
                    _deviceLicenseVM.MeasurementCount = int.MaxValue;
            }
        }

        public string ServerLicense
        {
            get
            {
                // Unlike MeasurementCount, a server count of 0 also shows as "-", which
                // ServerLicenceStatus takes as having no server limit.
                if (_serverLicenseVM.MeasurementCount >= int.MaxValue)
                    return unlimited;
                else
                    return _serverLicenseVM.MeasurementCount == 0 ? noNumber : _serverLicenseVM.MeasurementCount.ToString();
            }
            set
            {
                uint tmp;
                if (uint.TryParse(value, out tmp))
                    _serverLicenseVM.MeasurementCount = tmp;
                else if (unlimited.Equals(value))
                    _serverLicenseVM.MeasurementCount = int.MaxValue;
            }
        }

        public bool LicenceStatus
        {
            get
            {
                // With a known current count, the licence holds only while the allowed count is
                // strictly greater: 100 allowed with 99 used gives true, and with 100 used gives
                // false. An unknown current count gives true.
                return
                    _deviceStatusInfoVM.CurrentMeasurementsCount.HasValue
                    ? _deviceLicenseVM.MeasurementCount > _deviceStatusInfoVM.CurrentMeasurementsCount
                    : true;
            }
        }

        public bool ServerLicenceStatus
        {
            get
            {
                // The comparison is skipped, giving true, when the current count is unknown or the
                // server count shows as "-", that is, 0.
                return
                    _deviceStatusInfoVM.CurrentMeasurementsCount.HasValue && !ServerLicense.Equals(noNumber)
                    ? _serverLicenseVM.MeasurementCount > _deviceStatusInfoVM.CurrentMeasurementsCount
                    : true;
            }
        }

        public LicenseInfoViewModel(CompositeDevice model)
        {
            // A null DeviceLicense gives zero counts and a null DeviceStatus gives a null current
            // count. The explicit cast to LicenseInfo keeps null as null.
            _deviceLicenseVM = new DeviceLicenseViewModel(model.DeviceLicense);
            _deviceStatusInfoVM = new DeviceStatusInfoViewModel(model.DeviceStatus);
            _serverLicenseVM = new DeviceLicenseViewModel((LicenseInfo)model.ServerLicense);

            Model = model;

            // Each branch writes the new value through the string setter and then announces both
            // status flags, because both depend on the count that changed.
            Model.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "DeviceLicense")
                {
                    // A device without a licence (a CFU device after a mode switch) counts 0, as
                    // in the constructor.
                    MeasurementCount = (model.DeviceLicense?.MeasurementCount ?? 0).ToString();
                    RaisePropertyChanged(MeasurementCountPropertyName);
                    RaisePropertyChanged(LicenceStatusPropertyName);
                    RaisePropertyChanged(ServerLicenceStatusPropertyName);
                }

                if (args.PropertyName == "DeviceStatus")
                {
                    // A null status becomes "-", which the CurrentMeasurementsCount setter turns
                    // into null.
                    CurrentMeasurementsCount = model.DeviceStatus?.CurrentMeasurementsCount.ToString() ?? "-";
                    RaisePropertyChanged(CurrentMeasurementsCountPropertyName);
                    RaisePropertyChanged(LicenceStatusPropertyName);
                    RaisePropertyChanged(ServerLicenceStatusPropertyName);
                }

                if (args.PropertyName == ServerLicensePropertyName)
                {

                    // With no server licence, the current device MeasurementCount text is copied
                    // in, so the server count follows the device licence; "Unlimited" becomes
                    // int.MaxValue.
                    ServerLicense = ((LicenseInfo)model.ServerLicense)?.MeasurementCount.ToString() ?? MeasurementCount;
                    RaisePropertyChanged(ServerLicensePropertyName);
                    RaisePropertyChanged(LicenceStatusPropertyName);
                    RaisePropertyChanged(ServerLicenceStatusPropertyName);
                }
            };
        }
    }
}
