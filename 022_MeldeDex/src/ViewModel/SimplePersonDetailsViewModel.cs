/*
 * Base view model for forms that edit a person's details: name, contact data, password, and an
 * address held in a SimpleAddressViewModel. The person fields write into ModelShadow, validate and
 * set IsDirty. Ok validates the whole form, copies the shadow into Model when dirty, awaits the
 * subclass's OkButtonMethod and, on true, broadcasts an OK notification; Cancel only broadcasts
 * its own. ValidatePassword checks a SecureString and stores a verdict that PasswordValidate later
 * reports. The handlers pass dirty state up from the address and a reset back down.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net.Mail;
using System.Security;
using System.Threading.Tasks;
using System.Text.RegularExpressions;

using CalreTec.WPF.Validation;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using MvvmValidation;
using GalaSoft.MvvmLight;

using CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms;
using CalreTec.Reflection;
using CalreTec.WPF.Localization;
using CalreTec.Dictionary.Resources;
using CalreTec.Extensions;

namespace MeldeDex.ViewModel
{
    /// <summary>
    /// SimplePersonDetailsViewModel view model
    /// </summary>
    public abstract partial class SimplePersonDetailsViewModel : ValidatableViewModelBase
    {
        #region Constants

        /// <summary>
        /// OK button Messenger notificaton string
        /// </summary>
        public const string OkButtonMessengerNotificatonString = "OkButtonClicked";

        /// <summary>
        /// Cancel button Messenger notificaton string
        /// </summary>
        public const string CancelButtonMessengerNotificatonString = "CancelButtonClicked";

        /// <summary>
        /// MinimumPasswordLengthPolicy
        /// </summary>
        public const int MinimumPasswordLengthPolicy = 8;

        /// <summary>
        /// MaximumPasswordLengthPolicy
        /// </summary>
        public const int MaximumPasswordLengthPolicy = 16;

        /// <summary>
        /// IsDirty property name
        /// </summary>
        public const string IsDirtyPropertyName = "IsDirty";

        /// <summary>
        /// Title property name
        /// </summary>
        public const string TitlePropertyName = "WindowTitle";

        /// <summary>
        /// FormTitle property name
        /// </summary>
        public const string FormTitlePropertyName = "FormTitle";

        /// <summary>
        /// UserName property name
        /// </summary>
        public const string UserNamePropertyName = "UserName";

        /// <summary>
        /// First name property name
        /// </summary>
        public const string NamePropertyName = "Name";

        /// <summary>
        /// Middle name property name
        /// </summary>
        public const string MiddleNamePropertyName = "MiddleName";

        /// <summary>
        /// Last name property name
        /// </summary>
        public const string LastNamePropertyName = "LastName";

        /// <summary>
        /// Phone property name
        /// </summary>
        public const string PhoneNumberPropertyName = "PhoneNumber";

        /// <summary>
        /// Email property name
        /// </summary>
        public const string EmailPropertyName = "Email";

        /// <summary>
        /// IsEmailReadOnly property name
        /// </summary>
        public const string IsEmailReadOnlyPropertyName = "IsEmailReadOnly";

        /// <summary>
        /// Password property name
        /// </summary>
        public const string PasswordPropertyName = "Password";

        /// <summary>
        /// PasswordError property name
        /// </summary>
        public const string PasswordErrorPropertyName = "PasswordError";

        /// <summary>
        /// IsPasswordShown property name
        /// </summary>
        public const string IsPasswordShownPropertyName = "IsPasswordShown";

        /// <summary>
        /// Address property name
        /// </summary>
        public const string AddressPropertyName = "Address";

        #endregion

        #region Members

        private SimpleAddressViewModel _address;
        private RelayCommand _cancel;
        private RelayCommand<CancelEventArgs> _closed;
        private string _formTitle;
        private bool _isDirty;
        private bool _isEmailReadOnly;
        private bool _isPasswordShown;
        private RelayCommand _ok;
        private string _passwordError;
        /// <summary>
        /// Verdict of the last ValidatePassword call. PasswordValidate reads this field, so
        /// ValidatePassword has to run before the Password rule is evaluated.
        /// </summary>
        private RuleResult _passwordValidationRuleResult;
        /// <summary>
        /// Text of the phone box. The model stores a decimal, and PhoneNumberValidate rewrites this
        /// string in place as it trims it.
        /// </summary>
        private string _phoneNumber;
        private string _windowTitle;

        #endregion

        #region Properties

        /// <summary>
        /// Managed model
        /// </summary>
        public SimplePersonDetails Model { get; protected set; }

        /// <summary>
        /// Managed model
        /// </summary>
        protected SimplePersonDetails ModelShadow { get; }

        /// <summary>
        /// IsDirty
        /// </summary>
        public bool IsDirty {
            get => _isDirty;
            set
            {
                if (_isDirty == value) return;

                _isDirty = value;
                RaisePropertyChanged(IsDirtyPropertyName);
            }
        }

        /// <summary>
        /// Window title
        /// </summary>
        public string WindowTitle {
            get => _windowTitle;
            set
            {
                if (_windowTitle == value) return;

                _windowTitle = value;
                RaisePropertyChanged(TitlePropertyName);
            }
        }

        /// <summary>
        /// Form title
        /// </summary>
        public string FormTitle {
            get => _formTitle;
            set
            {
                if (_formTitle == value) return;

                _formTitle = value;
                RaisePropertyChanged(FormTitlePropertyName);
            }
        }

        /// <summary>
        /// UserName
        /// </summary>
        public string UserName {
            // The person fields read and write ModelShadow, so Model stays untouched until Ok
            // copies the shadow across.
            get => ModelShadow.Username;
            set
            {
                if (ModelShadow.Username == value) return;

                ModelShadow.Username = value;
                RaisePropertyChanged(UserNamePropertyName);

                // Validate
                Validator.Validate(() => UserName);

                IsDirty = true;
            }
        }

        /// <summary>
        /// First name
        /// </summary>
        public string Name {
            get => ModelShadow.FirstName;
            set
            {
                if (ModelShadow.FirstName == value) return;

                ModelShadow.FirstName = value;
                RaisePropertyChanged(NamePropertyName);

                // Validate
                Validator.Validate(() => Name);

                IsDirty = true;
            }
        }

        /// <summary>
        /// Middle name
        /// </summary>
        public string MiddleName {
            get => ModelShadow.MiddleName;
            set
            {
                if (ModelShadow.MiddleName == value) return;

                ModelShadow.MiddleName = value;
                RaisePropertyChanged(MiddleNamePropertyName);

                // Validate
                Validator.Validate(() => MiddleName);

                IsDirty = true;
            }
        }

        /// <summary>
        /// Last name
        /// </summary>
        public string LastName {
            get => ModelShadow.LastName;
            set
            {
                if (ModelShadow.LastName == value) return;

                ModelShadow.LastName = value;
                RaisePropertyChanged(LastNamePropertyName);

                // Validate
                Validator.Validate(() => LastName);

                IsDirty = true;
            }
        }

        /// <summary>
        /// Phone number
        /// </summary>
        public string PhoneNumber {
            get => _phoneNumber;
            set
            {
                // The comparison is against the stored text, which the phone rule may already have
                // trimmed. Retyping the untrimmed form therefore counts as a change.
                if (_phoneNumber == value) return;

                _phoneNumber = value;

                // Unlike the other setters, the change notice and dirty flag come only after a
                // passing check. An invalid entry stays in _phoneNumber while ModelShadow keeps
                // its last valid number.
                var result = Validator.Validate(() => PhoneNumber);
                if (result.IsValid)
                {

                    // NumberStyles.None accepts digits only, as the validator does; the validator
                    // strips leading zeros, a plus sign and the country code first.
                    ModelShadow.PhoneNumber = decimal.Parse(_phoneNumber, NumberStyles.None);

                    RaisePropertyChanged(PhoneNumberPropertyName);

                    IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Email
        /// </summary>
        public string Email {
            get => ModelShadow.Email;
            set
            {
                if (ModelShadow.Email == value) return;

                ModelShadow.Email = value;
                RaisePropertyChanged(EmailPropertyName);

                // Validate
                Validator.Validate(() => Email);

                IsDirty = true;
            }
        }

        /// <summary>
        /// IsEmailReadOnly
        /// </summary>
        public bool IsEmailReadOnly {
            get => _isEmailReadOnly;
            // Only subclasses can lock the email field.
            protected set
            {
                if (_isEmailReadOnly == value) return;

                _isEmailReadOnly = value;
                RaisePropertyChanged(IsEmailReadOnlyPropertyName);
            }
        }

        /// <summary>
        /// Password
        /// </summary>
        public string Password {
            get => ModelShadow.Password;
            set
            {
                if (ModelShadow.Password == value) return;

                ModelShadow.Password = value;
                RaisePropertyChanged(PasswordPropertyName);

                // Validate
                Validator.Validate(() => Password);

                IsDirty = true;
            }
        }

        /// <summary>
        /// PasswordError
        /// </summary>
        public string PasswordError {
            get => _passwordError;
            set
            {
                // Mirrors the first error of the Password rule so the view can show it;
                // PasswordValidate sets and clears it.
                if (_passwordError == value) return;

                _passwordError = value;
                RaisePropertyChanged(PasswordErrorPropertyName);
            }
        }

        /// <summary>
        /// IsPasswordShown
        /// </summary>
        public bool IsPasswordShown {
            get => _isPasswordShown;
            set
            {
                if (_isPasswordShown == value) return;

                _isPasswordShown = value;
                RaisePropertyChanged(IsPasswordShownPropertyName);
            }
        }

        /// <summary>
        /// Address view model
        /// </summary>
        public SimpleAddressViewModel Address {
            get => _address;
            set
            {
                if (_address == value) return;

                _address = value;
                RaisePropertyChanged(AddressPropertyName);
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// OK button
        /// </summary>
        public RelayCommand Ok =>
            _ok ?? (_ok = new RelayCommand(async () =>
            {
                // Validate
                if (!ValidateSync().IsValid) return;

                // Copying happens only after the whole form validates and only when something
                // changed; IsDirty itself is not reset here.
                if (IsDirty) { Model.CopyFromOther(ModelShadow); }

                // Call the invocation list
                var result =  await OkButtonMethod();
                // A false result from the subclass stops the notification, but by then the shadow
                // has already been copied into Model.
                if (!result) return;
                // Message
                var msg = new NotificationMessage(this, OkButtonMessengerNotificatonString);
                // Receivers of NotificationMessage tell OK from Cancel by its Notification string.
                Messenger.Default.Send(msg);
            }));

        /// <summary>
        /// Cancel button
        /// </summary>
        public RelayCommand Cancel =>
            _cancel ?? (_cancel = new RelayCommand(() =>
            {
                // Message
                var msg = new NotificationMessage(this, CancelButtonMessengerNotificatonString);
                // Cancel copies nothing, so Model keeps its values and the edits stay only in
                // ModelShadow. The can-execute delegate always returns true.
                Messenger.Default.Send(msg);
            }, () => true));

        /// <summary>
        /// Close
        /// </summary>
        public RelayCommand<System.ComponentModel.CancelEventArgs> Closed =>
            _closed ?? (_closed = new RelayCommand<CancelEventArgs>(args =>
            {

            }));

        #endregion

        /// <summary>
        /// Subclasses do the form's own work here; the returned flag decides whether Ok broadcasts
        /// its message.
        /// </summary>
        protected abstract Task<bool> OkButtonMethod();
        #region C'Tor

        /// <summary>
        /// C'Tor
        /// </summary>
        protected SimplePersonDetailsViewModel() : this(null)
        {

        }

        #endregion

        #region Methods

        /// <summary>
        /// Validate password
        /// </summary>
        /// <param name="password">Password</param>
        /// <returns>Result</returns>
        public bool ValidatePassword(SecureString password)
        {
            // Starts from a valid verdict so that a passing password replaces any earlier failure.
            _passwordValidationRuleResult = RuleResult.Valid();

            var error = "";
            // Checks run in order and the first failure wins: blank, shorter than 8, longer than
            // 16, no lowercase letter, no uppercase letter, no digit, then any whitespace. For
            // example, "abcdefgh" passes the length and lowercase checks and fails on the missing
            // capital letter. Length counts the SecureString's characters.
            if (string.IsNullOrWhiteSpace(password.ConvertToUnsecureString()))
                error = nameof(Strings.YouCantLeaveThisEmpty).GetUiString();

            // Password must be at least 8 characters
            else if (password.Length < MinimumPasswordLengthPolicy)
                error = nameof(Strings.PasswordLengthToShort).GetUiString();

            // Password can not be more the 16 characters.
            else if (password.Length > MaximumPasswordLengthPolicy)
                error = nameof(Strings.PasswordLengthToLong).GetUiString();

            else if (!Regex.IsMatch(password.ConvertToUnsecureString(), @"[a-z]"))
                error = "Need to include 8-16 characters,and at least one digit,letter and capital letter. Letter is missing.";

            else if (!Regex.IsMatch(password.ConvertToUnsecureString(), @"[A-Z]"))
                error = "Need to include 8-16 characters,and at least one digit,letter and capital letter. Capital letter missing.";

            else if (!Regex.IsMatch(password.ConvertToUnsecureString(), @"[0-9]"))
                error = "Need to include 8-16 characters,and at least one digit,letter and capital letter. digit is missing.";

            else if (Regex.IsMatch(password.ConvertToUnsecureString(), @"\s"))
                error = "Can not include a white spaces";

            // Only a non-blank error marks the verdict invalid. The stored result is what
            // PasswordValidate reports the next time the Password rule runs.
            if (!string.IsNullOrWhiteSpace(error))
            {
                _passwordValidationRuleResult = RuleResult.Invalid(error);
                return false;
            }
            return true;
        }

        #endregion

        #region Other stuff

        /// <summary>
        /// Validation result changed
        /// </summary>
        void HandleResultChangred(object sender, ValidationResultChangedEventArgs args)
        {
            // The phone rule needs Address.SelectedCountry for the international code, so once the
            // country becomes valid the phone number is checked again.
            if (args.Target.Equals("SelectedCountry"))
            {
                if (args.NewResult.IsValid)
                {
                    Validator.Validate(() => PhoneNumber);
                }
            }
        }

        /// <summary>
        /// IsDirty changed
        /// </summary>
        void HandleDirtyChaned(object sender, PropertyChangedEventArgs args)
        {
            // Compares against the address's IsDirty name, which has the same value as this
            // class's. When this form's flag is reset to false, the reset is passed down to the
            // address.
            if (args.PropertyName == SimpleAddressViewModel.IsDirtyPropertyName)
            {
                if (!IsDirty)
                {
                    Address.IsDirty = false;
                }
            }
        }

        void HandleAddressPropertyChaned(object sender, PropertyChangedEventArgs args)
        {
            // Address edits mark the whole form dirty. When HandleDirtyChaned clears
            // Address.IsDirty this runs again, but it sees false and leaves the form flag alone,
            // so the two handlers do not loop.
            if (args.PropertyName == IsDirtyPropertyName)
            {
                if (Address.IsDirty) IsDirty = true;
            }
        }

        /// <summary>
        /// Phone number validator
        /// </summary>
        RuleResult PhoneNumberValidate()
        {
            // The field is assigned directly so the setter is not re-entered; leading
            // zeros are dropped, e.g. "0049301" becomes "49301".
            _phoneNumber = PhoneNumber.ToString(CultureInfo.InvariantCulture).TrimStart(new[] { '0' });
            // The plus is removed only after zeros are trimmed, so "+0049" keeps its zeros and
            // becomes "0049".
            if (_phoneNumber.StartsWith("+")) _phoneNumber = _phoneNumber.Remove(0, 1);
            decimal x;
            // PhoneNumber returns the trimmed _phoneNumber, so parsing sees the cleaned text.
            // NumberStyles.None accepts digits only, so spaces, dashes or an empty result, e.g.
            // from "000", fail with the format message.
            if (decimal.TryParse(PhoneNumber, NumberStyles.None, CultureInfo.InvariantCulture, out x))
            {
                // Without a selected country the international code cannot be checked, so even a
                // well-formed number is rejected.
                if (Address.SelectedCountry == null)
                {
                    return RuleResult.Invalid(nameof(Strings.WrongPhoneInternationalCode)
                        .GetUiString());
                }
                else
                {
                    var phoneCode = Address.SelectedCountry.InternationalPhoneCode
                        .ToString(CultureInfo.InvariantCulture);
                    // Strips the country code only if the number is longer than it: with code 49,
                    // "49301234" becomes "301234", while "49" alone stays as it is. A number that
                    // does not start with the code is still valid and is kept whole.
                    if (_phoneNumber.StartsWith(phoneCode) && _phoneNumber.Length > phoneCode.Length)
                    {
                        _phoneNumber = _phoneNumber.Remove(0, phoneCode.Length);
                    }

                    return RuleResult.Valid();
                }

            }

            return RuleResult.Invalid(nameof(Strings.WrongPhoneNumberFormat)
                .GetUiString());
        }

        /// <summary>
        /// Email address validator
        /// </summary>
        RuleResult EmailValidate()
        {
            MailAddress address;

            try
            {
                // MailAddress throws on text it cannot parse, including null or empty input, and
                // every such failure becomes the same invalid result.
                address = new MailAddress(Email);
            }
            catch
            {
                return RuleResult.Invalid(nameof(Strings.PleaseEnterValidEmailAddress)
                    .GetUiString());
            }

            return RuleResult.Valid();
        }

        RuleResult PasswordValidate()
        {
            // Blank passwords are rejected here directly; other failures come from the verdict
            // ValidatePassword stored.
            if (String.IsNullOrWhiteSpace(Password))
            {
                PasswordError = nameof(Strings.YouCantLeaveThisEmpty).GetUiString();
                return RuleResult.Invalid(PasswordError);
            }

            if (!_passwordValidationRuleResult.IsValid)
            {
                // Only the first error is shown.
                PasswordError = _passwordValidationRuleResult.Errors.FirstOrDefault();
                return _passwordValidationRuleResult;
            }

            // Clearing PasswordError on success hides any earlier message.
            PasswordError = null;
            return RuleResult.Valid();
        }

        #endregion
    }
}
