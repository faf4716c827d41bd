/*
 * Support request form that adds a required Message field to the person details form, stored on
 * the same shadow model as the inherited fields. Its OK step reports success every time, so the
 * base Ok command sends its notification whenever validation passes.
 */
using System.Threading.Tasks;

using CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms;

using CalreTec.WPF.Validation;
using CalreTec.WPF.Localization;
using CalreTec.Dictionary.Resources;
using CalreTec.Reflection;

namespace MeldeDex.ViewModel
{
    /// <summary>
    /// SimpleSupportRequestFormViewModel view model
    /// </summary>
    public class SimpleSupportRequestFormViewModel : SimplePersonDetailsViewModel
    {
        #region Constants

        /// <summary>
        /// Message property name
        /// </summary>
        public const string MessagePropertyName = "Message";

        #endregion

        #region Properties

        /// <summary>
        /// Managed model
        /// </summary>
        public SimpleSupportRequestForm SimpleSupportRequestFormModel => (SimpleSupportRequestForm)ModelShadow;

        /// <summary>
        /// Message
        /// </summary>
        public string Message {
            // Message lives on ModelShadow cast to SimpleSupportRequestForm, so the cast throws if
            // the shadow has another type.
            get => SimpleSupportRequestFormModel.Message;
            set
            {
                if (SimpleSupportRequestFormModel.Message == value) return;

                SimpleSupportRequestFormModel.Message = value;
                RaisePropertyChanged(MessagePropertyName);

                // Validate
                Validator.Validate(() => Message);

                IsDirty = true;
            }
        }
        #endregion

        #region C'Tor

        public SimpleSupportRequestFormViewModel() : this(null) { }
        public SimpleSupportRequestFormViewModel(SimpleSupportRequestForm model) : base(model)
        {
            // The address lists are seeded with just the model's own country and, if set, its
            // state, so the address selection getters can find them by Id. With a null model
            // nothing is seeded.
            if (model != null)
                Address.PopulateCountries(new[] { model.Address.Country });
            if (model?.Address.State != null)
                Address.PopulateStates(new[] { model.Address.State });

            // Prepare validation rules
            Validator.AddRequiredRule(() => Message,
                nameof(Strings.YouCantLeaveThisEmpty).GetUiString());
        }

        #endregion

        
        /// <summary>
        /// Returns a task that has already completed with true.
        /// </summary>
        protected override Task<bool> OkButtonMethod()
        {
            TaskCompletionSource<bool> res = new TaskCompletionSource<bool>();
            res.SetResult(true);
            return res.Task;
        }
    }
}
