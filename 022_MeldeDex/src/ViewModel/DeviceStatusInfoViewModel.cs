/*
 * Keeps a device status record's current measurement count as a nullable bindable property with a
 * dirty flag. A null count stands for an unknown count, apart from zero.
 */
using GalaSoft.MvvmLight;

namespace MeldeDex.ViewModel
{
    class DeviceStatusInfoViewModel : ViewModelBase
    {
        public const string IsDirtyPropertyDisplayName = "IsDirty";
        public const string CurrentMeasurementsCountPropertyDisplayName = "CurrentMeasurementsCount";

        private bool _isDirty;
        private uint? _currentMeasurementsCount;

        public bool IsDirty
        {
            get
            {
                return _isDirty;
            }
            set
            {
                if (_isDirty == value)
                    return;
                _isDirty = value;
                RaisePropertyChanged(IsDirtyPropertyDisplayName);
            }
        }

        public uint? CurrentMeasurementsCount
        {
            get
            {
                return _currentMeasurementsCount;
            }
            set
            {
                // Nullable comparison: null equals null, and null differs from every number,
                // including 0.
                if (_currentMeasurementsCount == value)
                    return;

                _currentMeasurementsCount = value;
                RaisePropertyChanged(CurrentMeasurementsCountPropertyDisplayName);
                IsDirty = true;
            }
        }

        public DeviceStatusInfoViewModel(CalreTec.FirmwareUpgrader.Types.Device.DeviceStatusInfo model)
        {
            // Writes the field directly, bypassing the setter, so construction raises no notice
            // and leaves IsDirty false. A null model gives a null count.
            _currentMeasurementsCount = model?.CurrentMeasurementsCount;
        }
    }
}
