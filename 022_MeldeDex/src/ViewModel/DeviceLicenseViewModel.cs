/*
 * Holds a copy of a licence record's five numeric fields as bindable properties, together with a
 * dirty flag. The values are copied out of the LicenseInfo once, in the constructor; later edits
 * change only these fields and never write back to the record. Every field setter ignores an equal
 * value, raises its own change notice and then sets IsDirty.
 */
using GalaSoft.MvvmLight;

namespace MeldeDex.ViewModel
{
    public class DeviceLicenseViewModel : ViewModelBase
    {
        public const string IsDirtyPropertyDisplayName = "IsDirty";
        public const string ModifiedDateTimePropertyDisplayName = "ModifiedDateTime";
        public const string ExpirationDateTimePropertyDisplayName = "ExpirationDateTime";
        public const string MeasurementCountPropertyDisplayName = "MeasurementCount";
        public const string CRCPropertyDisplayName = "CRC";
        public const string LicenseSupportStatusPropertyDisplayName = "LicenseSupportStatus";

        private bool _isDirty;
        /// <summary>
        /// All fields start at 0, and a null model leaves them at 0.
        /// </summary>
        private uint _modifiedDateTime;
        private uint _expirationDateTime;
        private uint _measurementCount;
        private uint _cRC;
        private uint _licenseSupportStatus;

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

        public uint ModifiedDateTime
        {
            get
            {
                return _modifiedDateTime;
            }
            set
            {
                if (_modifiedDateTime == value)
                    return;
                _modifiedDateTime = value;
                RaisePropertyChanged(ModifiedDateTimePropertyDisplayName);
                IsDirty = true;
            }
        }

        public uint ExpirationDateTime
        {
            get
            {
                return _expirationDateTime;
            }
            set
            {
                if (_expirationDateTime == value)
                    return;
                _expirationDateTime = value;
                RaisePropertyChanged(ExpirationDateTimePropertyDisplayName);
                IsDirty = true;
            }
        }

        /// <summary>
        /// LicenseInfoViewModel treats a count of int.MaxValue or more as unlimited. For the server
        /// copy, it also treats 0 as no number.
        /// </summary>
        public uint MeasurementCount
        {
            get
            {
                return _measurementCount;
            }
            set
            {
                if (_measurementCount == value)
                    return;

                _measurementCount = value;
                RaisePropertyChanged(MeasurementCountPropertyDisplayName);
                IsDirty = true;
            }
        }

        public uint CRC
        {
            get
            {
                return _cRC;
            }
            set
            {
                if (_cRC == value)
                    return;
                _cRC = value;
                RaisePropertyChanged(CRCPropertyDisplayName);
                IsDirty = true;
            }
        }

        public uint LicenseSupportStatus
        {
            get
            {
                return _licenseSupportStatus;
            }
            set
            {
                if (_licenseSupportStatus == value)
                    return;
                _licenseSupportStatus = value;
                RaisePropertyChanged(LicenseSupportStatusPropertyDisplayName);
                IsDirty = true;
            }
        }

        /// <summary>
        /// Assigning through the setters raises notices, and any nonzero field also sets IsDirty.
        /// For example, a licence with MeasurementCount 100 yields a new view model whose IsDirty
        /// is already true. A licence whose fields are all 0 changes nothing, because each setter
        /// sees an equal value. A null model leaves every field 0 and IsDirty false.
        /// </summary>
        public DeviceLicenseViewModel(CalreTec.FirmwareUpgrader.Types.Device.LicenseInfo model)
        {
            if (model == null)
                return;
            ModifiedDateTime = model.ModifiedDateTime;
            ExpirationDateTime = model.ExpirationDateTime;
            MeasurementCount = model.MeasurementCount;
            CRC = model.CRC;
            LicenseSupportStatus = model.LicenseSupportStatus;
        }
    }
}
