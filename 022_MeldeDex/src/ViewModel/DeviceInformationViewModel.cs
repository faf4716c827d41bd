/*
 * Exposes one IDeviceInformation for data binding: every getter reads straight from the model and
 * every setter writes to it before raising change notices. The first group of editable properties
 * (device and product names, serial number, software and hardware versions) also marks the view
 * model dirty. The grouped Model, CFU, Firmware and Medical properties write through without
 * touching IsDirty. Several properties are second names for the same model field, such as
 * DeviceDisplayName and FirmwareDisplayName, or SoftwareVersion and FirmwareVersion. The type
 * setters call the model's SetModel, SetCfu and SetFirmware, which change related fields together,
 * so those setters announce every affected name.
 */
using static CalreTec.Platforms.CalreTecCfu;
using static CalreTec.Platforms.CalreTecDeviceModel;
using static CalreTec.Platforms.CalreTecFirmware;
using CalreTec.Platforms.Device;
using GalaSoft.MvvmLight;

namespace MeldeDex.ViewModel
{
    public class DeviceInformationViewModel : ViewModelBase
    {
        /// <summary>
        /// Names handed to RaisePropertyChanged; DeviceDisplayNamePropertyDisplayName holds
        /// "ModelDisplayName", so the DeviceDisplayName notices use the literal "DeviceDisplayName"
        /// instead of this constant.
        /// </summary>
        public const string IsDirtyPropertyDisplayName = "IsDirty";
        public const string DeviceDisplayNamePropertyDisplayName = "ModelDisplayName";
        public const string ProductDisplayNamePropertyDisplayName = "ProductDisplayName";
        public const string SerialNumberPropertyDisplayName = "SerialNumber";
        public const string SoftwareVersionPropertyDisplayName = "SoftwareVersion";
        public const string HardwareVersionPropertyDisplayName = "HardwareVersion";

        /// <summary>
        /// Set to true by the five editable setters below and never cleared inside this class; only
        /// a caller assigning IsDirty false resets it.
        /// </summary>
        private bool _isDirty;

        /// <summary>
        /// All reads and writes go straight to this object, so the view model keeps no copy of
        /// device data apart from IsDirty. A null model is not rejected by the constructor; the
        /// first property read would then throw.
        /// </summary>
        public IDeviceInformation Model { get; }
        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                // An equal value returns early, so writing the same value raises no notice and
                // sends no IsDirty notice.
                if (_isDirty == value)
                    return;
                _isDirty = value;
                RaisePropertyChanged(IsDirtyPropertyDisplayName);
            }
        }
        /// <summary>
        /// Backed by Model.FirmwareDisplayName, the same field that FirmwareDisplayName reads. This
        /// setter announces only DeviceDisplayName.
        /// </summary>
        public string DeviceDisplayName
        {
            get { return Model.FirmwareDisplayName; }
            set
            {
                if (Model.FirmwareDisplayName == value)
                    return;
                Model.FirmwareDisplayName = value;
                RaisePropertyChanged("DeviceDisplayName");
                IsDirty = true;
            }
        }
        /// <summary>
        /// Backed by Model.ModelDisplayName, shared with ModelDisplayName; SetModel can also change
        /// it, which is why the ModelType setter announces this name too.
        /// </summary>
        public string ProductDisplayName
        {
            get { return Model.ModelDisplayName; }
            set
            {
                if (Model.ModelDisplayName == value)
                    return;
                Model.ModelDisplayName = value;
                RaisePropertyChanged(ProductDisplayNamePropertyDisplayName);
                IsDirty = true;
            }
        }
        public string SerialNumber
        {
            get { return Model.SerialNumber; }
            set
            {
                if (Model.SerialNumber == value)
                    return;
                Model.SerialNumber = value;
                RaisePropertyChanged(SerialNumberPropertyDisplayName);
                IsDirty = true;
            }
        }
        /// <summary>
        /// Writes Model.FirmwareVersion, the same field as FirmwareVersion below, but unlike that
        /// property it also sets IsDirty.
        /// </summary>
        public string SoftwareVersion
        {
            get { return Model.FirmwareVersion; }
            set
            {
                if (Model.FirmwareVersion == value)
                    return;
                Model.FirmwareVersion = value;
                RaisePropertyChanged(SoftwareVersionPropertyDisplayName);
                IsDirty = true;
            }
        }
        /// <summary>
        /// Writes Model.ModelVersion, the same field as ModelVersion below, but unlike that
        /// property it also sets IsDirty.
        /// </summary>
        public string HardwareVersion
        {
            get { return Model.ModelVersion; }
            set
            {
                if (Model.ModelVersion == value)
                    return;
                Model.ModelVersion = value;
                RaisePropertyChanged(HardwareVersionPropertyDisplayName);
                IsDirty = true;
            }
        }

        /// <summary>
        /// Only stores the model; no values are copied, so later changes made directly on the model
        /// appear on the next read without any notice.
        /// </summary>
        public DeviceInformationViewModel(IDeviceInformation model)
        {
            Model = model;
        }


        #region Model Properties
        public const string ModelTypePropertyName = "ModelType";
        public const string ModelIdPropertyName = "ModelId";
        public const string ModelDisplayNamePropertyName = "ModelDisplayName";
        public const string ModelVersionPropertyName = "ModelVersion";

        public DeviceModelType ModelType
        {
            get
            {
                return Model.ModelType;
            }
            set
            {
                // Skipping an unchanged type avoids calling SetModel and raising four notices for
                // nothing.
                if (Model.ModelType == value)
                    return;
                Model.SetModel(value);

                // SetModel also changes ModelId and ModelDisplayName (the field behind
                // ProductDisplayName), so they are announced along with ModelType.
                RaisePropertyChanged(ModelTypePropertyName);
                RaisePropertyChanged(ModelIdPropertyName);
                RaisePropertyChanged(ModelDisplayNamePropertyName);
                RaisePropertyChanged(ProductDisplayNamePropertyDisplayName);
            }
        }

        /// <summary>
        /// Read-only here; within this class ModelId changes only through SetModel, which the
        /// ModelType setter calls.
        /// </summary>
        public ushort ModelId
        {
            get { return Model.ModelId; }
        }

        public string ModelDisplayName
        {
            get { return Model.ModelDisplayName; }
        }

        /// <summary>
        /// Same field as HardwareVersion, but this setter raises only ModelVersion and leaves
        /// IsDirty unchanged.
        /// </summary>
        public string ModelVersion
        {
            get { return Model.ModelVersion; }
            set
            {
                if (Model.ModelVersion == value)
                    return;
                Model.ModelVersion = value;

                RaisePropertyChanged(ModelVersionPropertyName);
            }
        }
        #endregion Model Properties

        #region CFU Properties
        public const string CfuTypePropertyName = "CfuType";
        public const string CfuIdPropertyName = "CfuId";
        public const string CfuDisplayNamePropertyName = "CfuDisplayName";
        public const string CfuVersionPropertyName = "CfuVersion";
        public const string CfuMainInterfaceGuidPropertyName = "CfuMainInterfaceGuid";


        public CfuType CfuType
        {
            get
            {
                return Model.CfuType;
            }
            set
            {
                if (Model.CfuType == value)
                    return;
                // SetCfu also changes CfuId, CfuDisplayName and CfuMainInterfaceGuid, so they are
                // announced along with CfuType.
                Model.SetCfu(value);

                RaisePropertyChanged(CfuTypePropertyName);
                RaisePropertyChanged(CfuIdPropertyName);
                RaisePropertyChanged(CfuDisplayNamePropertyName);
                RaisePropertyChanged(CfuMainInterfaceGuidPropertyName);
            }
        }


        /// <summary>
        /// Read-only; within this class CfuId, CfuDisplayName and CfuMainInterfaceGuid change only
        /// through SetCfu, which the CfuType setter calls.
        /// </summary>
        public ushort CfuId
        {
            get { return Model.CfuId; }
        }

        public string CfuDisplayName
        {
            get { return Model.CfuDisplayName; }
        }

        /// <summary>
        /// Plain write-through with no IsDirty; the version is not touched by SetCfu.
        /// </summary>
        public string CfuVersion
        {
            get { return Model.CfuVersion; }
            set
            {
                if (Model.CfuVersion == value)
                    return;
                Model.CfuVersion = value;

                RaisePropertyChanged(CfuVersionPropertyName);
            }
        }

        public string CfuMainInterfaceGuid
        {
            get { return Model.CfuMainInterfaceGuid; }
        }
        #endregion CFU Properties

        #region Firmware Properties
        public const string FirmwareTypePropertyName = "FirmwareType";
        public const string FirmwareIdPropertyName = "FirmwareId";
        public const string FirmwareDisplayNamePropertyName = "FirmwareDisplayName";
        public const string FirmwareVersionPropertyName = "FirmwareVersion";
        public const string FirmwareMainInterfaceGuidPropertyName = "FirmwareMainInterfaceGuid";

        public FirmwareType FirmwareType
        {
            get
            {
                return Model.FirmwareType;
            }
            set
            {
                if (Model.FirmwareType == value)
                    return;
                // SetFirmware also changes the firmware id, name (the field behind DeviceDisplayName)
                // and interface GUID, so they are announced along with FirmwareType.
                Model.SetFirmware(value);

                RaisePropertyChanged(FirmwareTypePropertyName);
                RaisePropertyChanged(FirmwareIdPropertyName);
                RaisePropertyChanged(FirmwareDisplayNamePropertyName);
                RaisePropertyChanged("DeviceDisplayName");
                RaisePropertyChanged(FirmwareMainInterfaceGuidPropertyName);
            }
        }

        /// <summary>
        /// Read-only; within this class the firmware id, name and GUID change only through
        /// SetFirmware, which the FirmwareType setter calls.
        /// </summary>
        public ushort FirmwareId
        {
            get { return Model.FirmwareId; }
        }

        public string FirmwareDisplayName
        {
            get { return Model.FirmwareDisplayName; }
        }

        /// <summary>
        /// Same field as SoftwareVersion, but this setter raises only FirmwareVersion and does not
        /// set IsDirty.
        /// </summary>
        public string FirmwareVersion
        {
            get { return Model.FirmwareVersion; }
            set
            {
                if (Model.FirmwareVersion == value)
                    return;
                Model.FirmwareVersion = value;

                RaisePropertyChanged(FirmwareVersionPropertyName);
            }
        }

        public string FirmwareMainInterfaceGuid
        {
            get { return Model.FirmwareMainInterfaceGuid; }
        }
        #endregion

        #region Medical Properties
        public const string MedicalLibraryVersionPropertyName = "MedicalLibraryVersion";
        public const string DataDictionaryVersionPropertyName = "DataDictionaryVersion";

        /// <summary>
        /// The medical versions are plain write-through strings with no related fields and no
        /// IsDirty.
        /// </summary>
        public string MedicalLibraryVersion
        {
            get { return Model.MedicalLibraryVersion; }
            set
            {
                if (Model.MedicalLibraryVersion == value)
                    return;
                Model.MedicalLibraryVersion = value;

                RaisePropertyChanged(MedicalLibraryVersionPropertyName);
            }
        }

        public string DataDictionaryVersion
        {
            get { return Model.DataDictionaryVersion; }
            set
            {
                if (Model.DataDictionaryVersion == value)
                    return;
                Model.DataDictionaryVersion = value;

                RaisePropertyChanged(DataDictionaryVersionPropertyName);
            }
        }
        #endregion Medical Properties
    }
}
