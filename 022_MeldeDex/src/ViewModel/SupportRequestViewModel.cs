/*
 * Support request view model that adds an application instance id and device information to the
 * support form. The parameterless constructor builds an empty SupportRequestForm and fills in
 * sample values only in the designer. The other constructor sets the window title, wraps the
 * model's device info and makes the instance id required. Base constructors run first, so the
 * address lists and the Message rule already exist by then.
 */
using System;
using GalaSoft.MvvmLight;
using MvvmValidation;

using CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms;

using CalreTec.WPF.Localization;
using CalreTec.Dictionary.Resources;
using CalreTec.Reflection;

namespace MeldeDex.ViewModel
{
    /// <summary>
    /// Support request view model
    /// </summary>
    public class SupportRequestViewModel : SimpleSupportRequestFormViewModel
    {
        #region Constants

        /// <summary>
        /// AppInstanceID property name
        /// </summary>
        public const string AppInstanceIDPropertyName = "AppInstanceID";

        /// <summary>
        /// DeviceInformation property name
        /// </summary>
        public const string DeviceInformationPropertyName = "DeviceInformation";
        #endregion

        #region Members

        private DeviceInformationViewModel _deviceInformation;
        #endregion

        #region Properties

        /// <summary>
        /// Managed model
        /// </summary>
        public SupportRequestForm SupportRequestFormModel => (SupportRequestForm) ModelShadow;

        /// <summary>
        /// AppInstanceID
        /// </summary>
        public string AppInstanceID {
            // Reads and writes ApplicationInfo on ModelShadow cast to SupportRequestForm, so edits
            // reach Model only through the base Ok command.
            get => SupportRequestFormModel.ApplicationInfo.ApplicationInstanceId;
            set
            {
                if (SupportRequestFormModel.ApplicationInfo.ApplicationInstanceId == value) return;

                SupportRequestFormModel.ApplicationInfo.ApplicationInstanceId = value;
                RaisePropertyChanged(AppInstanceIDPropertyName);

                // Validate
                Validator.Validate(() => AppInstanceID);

                IsDirty = true;
            }
        }

        /// <summary>
        /// Device information
        /// </summary>
        public DeviceInformationViewModel DeviceInformation
        {
            get => _deviceInformation;
            // Assigned only from the constructor.
            private set
            {
                if (_deviceInformation == value) return;

                _deviceInformation = value;
                RaisePropertyChanged(DeviceInformationPropertyName);
            }
        }
        #endregion

        #region C'Tor

        public SupportRequestViewModel() : this(new SupportRequestForm())
        {
            // The chained constructor has already created DeviceInformation, so the sample values
            // below can be written into it.
            if (IsInDesignModeStatic)
            {
                AppInstanceID = Guid.NewGuid().ToString();
                DeviceInformation.SerialNumber = "123";
                DeviceInformation.SoftwareVersion = "1.1.1.1";
                DeviceInformation.HardwareVersion = "1.1.1.0";
                DeviceInformation.ProductDisplayName = "VSM";
                Message = "Help!!! Don't work, so well??!!!";
            }
        }
        public SupportRequestViewModel(SupportRequestForm model) : base(model)
        {
            WindowTitle = nameof(Strings.CustomerCareWindow).GetUiString();
            // model is dereferenced here, so this constructor needs a non-null form.
            DeviceInformation = new DeviceInformationViewModel(model.DeviceInfo);
            Validator.AddRequiredRule(() => AppInstanceID,
                nameof(Strings.YouCantLeaveThisEmpty).GetUiString());
        }
        #endregion
    }
}
