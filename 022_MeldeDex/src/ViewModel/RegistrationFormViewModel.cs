/*
 * Drives the registration form for a RegistrationForm model. Validation rules copy Email into
 * UserName and check the confirmation password. ValidateAuthenticationPassword checks a
 * SecureString against strength rules and stores the result, which the confirmation rule reports
 * the next time it runs. OkButtonMethod registers the user through UpdaterService, and any failure
 * message is written to RegistrationErrors, which sets HasErrors.
 */
using System;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Security;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MeldeDex.Properties;
using CalreTec.Dictionary.Resources;
using CalreTec.Dictionary.Resources.Countries;
using CalreTec.Extensions;
using CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms;
using CalreTec.FirmwareUpgrader.WCF.IUpdater;
using CalreTec.Localization;
using CalreTec.Reflection;
using CalreTec.WPF;
using CalreTec.WPF.Localization;
using CalreTec.WPF.Validation;
using MvvmValidation;
using WPFLocalizeExtension.Engine;

namespace MeldeDex.ViewModel
{
    public class RegistrationFormViewModel : SimplePersonDetailsViewModel
    {
        #region Construction

        /// <summary>
        /// Creates an empty RegistrationForm with no updater service and no settings.
        /// </summary>
        public RegistrationFormViewModel() : this(new RegistrationForm(), null, null)
        {
        }


        /// <summary>
        /// Keys under which the extended rules are stored in Validator.ValidationRules.
        /// </summary>
        protected readonly string AuthenticationPasswordValidationRuleName = "AuthenticationPasswordValidation";
        protected readonly string EmailDuplicationValidationRuleName = "EmailDuplicationValidation";

        [SuppressMessage("ReSharper", "ExpressionIsAlwaysNull")]
        public RegistrationFormViewModel(RegistrationForm model, IUpdaterModel updater, ApplicationSettingsBase settings)

            : base(model)
        {
            ApplicationSetting = settings;
            IsEmailReadOnly = false;
            WindowTitle = ReflectionHelper.GetPropertyName(() => Strings.RegistrationWindow).GetUiString();
            FormTitle = ReflectionHelper.GetPropertyName(() => Strings.RegistrationDetails).GetUiString();
            UpdaterService = updater;
            Address.IsStatesVisible = false;
            MiddleName = "---";
            HasErrors = false;
            // Starting as valid means the confirmation rule skips the strength check until
            // ValidateAuthenticationPassword records a failure.
            _authenticationPasswordValidationRuleResult = RuleResult.Valid();
            // Assigning runs the password rule right away through the setter.
            AuthenticationPassword = Password;

            // This rule never fails; it is used for its side effect of making UserName follow
            // Email each time Email is validated.
            var rule = Validator.AddRule(() => Email,
                () =>
                {
                    UserName = Email;
                    return RuleResult.Valid();
                });
            Validator.ValidationRules.Add(EmailDuplicationValidationRuleName, new ValidationRuleExtended(rule));

            // Checks run in order and the first failure wins: empty, then the stored strength
            // result, then a mismatch with Password. For example, with a valid stored result,
            // Password "Abcdefg1" and confirmation "Abcdefg2" gives PasswordNotMatch.
            rule = Validator.AddRule(() => AuthenticationPassword,
                () =>
                {

                    if (string.IsNullOrWhiteSpace(AuthenticationPassword))
                    {
                        AuthenticationPasswordError = ReflectionHelper.GetPropertyName(() => Strings.YouCantLeaveThisEmpty).GetUiString();
                        return RuleResult.Invalid(AuthenticationPasswordError);
                    }

                    if (!_authenticationPasswordValidationRuleResult.IsValid)
                    {
                        AuthenticationPasswordError = _authenticationPasswordValidationRuleResult.Errors.FirstOrDefault();
                        return _authenticationPasswordValidationRuleResult;
                    }
                    if (!Password.Equals(AuthenticationPassword))
                    {
                        AuthenticationPasswordError = ReflectionHelper.GetPropertyName(() => Strings.PasswordNotMatch).GetUiString();
                        return RuleResult.Invalid(AuthenticationPasswordError);
                    }
                    // Clearing the error text removes a message shown by an earlier failed check.
                    AuthenticationPasswordError = null;
                    return RuleResult.Valid();
                });


            Validator.ValidationRules.Add(AuthenticationPasswordValidationRuleName, new ValidationRuleExtended(rule));
            RefreshCountries();
        }

        #endregion

        #region Methods


        public IUpdaterModel UpdaterService { get; }

        public ApplicationSettingsBase ApplicationSetting { get; }

        public string RegistrationErrors
        {
            get { return _registrationErrors; }
            set
            {
                if (_registrationErrors == value)
                    return;
                _registrationErrors = value;
                RaisePropertyChanged(RegistrationErrorsPropertyName);
                UpdateHasErrors();
            }
        }

        public string AuthenticationPassword
        {
            get => _authenticationPassword;
            set
            {
                if (_authenticationPassword == value)
                    return;

                _authenticationPassword = value;

                RaisePropertyChanged(AuthenticationPasswordPropertyName);
                // Every change re-runs the rule and marks the form dirty.
                Validator.Validate(() => AuthenticationPassword);
                IsDirty = true;
            }
        }

        public string AuthenticationPasswordError
        {
            get => _authenticationPasswordError;
            set
            {
                if (_authenticationPasswordError == value)
                    return;
                _authenticationPasswordError = value;
                RaisePropertyChanged(AuthenticationPasswordErrorPropertyName);


            }
        }

        /// <summary>
        /// Resets the stored result and then records the first failing check. The length must be 8
        /// to 16 characters inclusive, and the value needs a letter, an uppercase letter and a
        /// digit, with no whitespace. For example, "abcdefg1" fails the uppercase check, while
        /// "Abcdefg1" passes. The result is stored but not applied, so it only appears the next
        /// time AuthenticationPassword is validated.
        /// </summary>
        public bool ValidateAuthenticationPassword(SecureString password)
        {
            _authenticationPasswordValidationRuleResult = RuleResult.Valid();
            var err = "";
                if (string.IsNullOrWhiteSpace(password.ConvertToUnsecureString()))
                    err = ReflectionHelper.GetPropertyName(() => Strings.YouCantLeaveThisEmpty).GetUiString();

                else if (password.Length < 8) 
                    err = ReflectionHelper.GetPropertyName(() => Strings.PasswordLengthToShort).GetUiString();

                else if (password.Length > 16)
                    err = ReflectionHelper.GetPropertyName(() => Strings.PasswordLengthToLong).GetUiString();

                else if (!Regex.IsMatch(password.ConvertToUnsecureString(), "[a-zA-Z]"))
                    err = "At least on letter";

                else if (!Regex.IsMatch(password.ConvertToUnsecureString(), "[A-Z]"))
                    err = "At least on capital letter";

                else if (!Regex.IsMatch(password.ConvertToUnsecureString(), "[0-9]"))
                    err = "At least on digit";

                else if (Regex.IsMatch(password.ConvertToUnsecureString(), @"\s"))
                    err = "Cannot include a white spaces";
                // err starts empty, so passing every check leaves it empty and the result valid.
                if (!string.IsNullOrWhiteSpace(err))
                {
                    _authenticationPasswordValidationRuleResult = RuleResult.Invalid(err);
                    return false;
                }
                return true;
        }

        /// <summary>
        /// Success requires a positive result from RegisterUser. Zero or a negative value, for
        /// example 0, falls through to the RegistrationFailed message and returns false. An
        /// exception thrown while awaiting has the same outcome.
        /// </summary>
        protected override async Task<bool> OkButtonMethod()
        {
            var tsk = UpdaterService.RegisterUser((RegistrationForm)Model);
            try
            {
                await tsk;
                if (tsk.Result > 0)
                {
                    RegistrationErrors = null;
                    return true;
                }
            }
            catch (Exception)
            {

            }

            RegistrationErrors = ReflectionHelper
                .GetPropertyName(() => Strings.RegistrationFailed).GetUiString();

            return false;
        }

        /// <summary>
        /// Fills the country list in the current localization culture; the constructor calls it
        /// once.
        /// </summary>
        protected void RefreshCountries()
        {
            var countries = CountriesDictionary.GetCountries(LocalizeDictionary.Instance.Culture);
            Address.PopulateCountries(countries);
        }

        /// <summary>
        /// Keeps HasErrors in step with whether RegistrationErrors holds any text.
        /// </summary>
        private void UpdateHasErrors()
        {
            HasErrors = !string.IsNullOrEmpty(RegistrationErrors);
        }
        #endregion

        #region Vars

        public const string RegistrationErrorsPropertyName = "RegistrationErrors";
        public const string AuthenticationPasswordPropertyName = "AuthenticationPassword";
        public const string AuthenticationPasswordErrorPropertyName = "AuthenticationPasswordError";
        public const string HasErrorsPropertyName = "HasErrors";

        private string _authenticationPassword;
        private string _authenticationPasswordError;
        private RuleResult _authenticationPasswordValidationRuleResult;
        private bool _hasErrors;
        private string _registrationErrors;
        #endregion

        public bool HasErrors
        {
            get { return _hasErrors; }
            set
            {
                if (_hasErrors == value)
                    return;

                _hasErrors = value;
                RaisePropertyChanged(HasErrorsPropertyName);
            }
        }
    }
}
