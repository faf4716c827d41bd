/*
 * Sets up the edit form on a clone of the model. A null model leaves the clone null and stops
 * early, with no address view model, handlers or validation rules. Otherwise it fills the phone
 * text and the address view model, wires the change handlers and adds the rules.
 */
using System.Globalization;
using CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms;
using MvvmValidation;

namespace MeldeDex.ViewModel
{
    public abstract partial class SimplePersonDetailsViewModel
    {
        /// <summary>
        /// The form edits a copy of <paramref name="model"/> (ModelShadow); Ok copies it back.
        /// </summary>
        protected SimplePersonDetailsViewModel(SimplePersonDetails model)
        {
            Model = model;
            ModelShadow = (SimplePersonDetails)model?.Clone();
            _passwordValidationRuleResult = RuleResult.Valid();
            if (ModelShadow == null) return;

            // A phone number of 0 shows as an empty box; 5551234 becomes "5551234", with no
            // culture-specific separators.
            _phoneNumber = ModelShadow.PhoneNumber == 0 ? "" : ModelShadow.PhoneNumber.ToString(CultureInfo.InvariantCulture);
            Address = new SimpleAddressViewModel(ModelShadow.Address);
            Address.PropertyChanged += HandleAddressPropertyChaned;
            PropertyChanged += HandleDirtyChaned;

            Validator.AddRule(() => PhoneNumber, PhoneNumberValidate);
            Validator.AddRule(() => Email, EmailValidate);
            Validator.AddRule(() => Password, PasswordValidate);
            Validator.AddChildValidatable(Address);
            Validator.ResultChanged += HandleResultChangred;
        }
    }
}
