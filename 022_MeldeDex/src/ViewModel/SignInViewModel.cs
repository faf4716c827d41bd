/*
 * Drives a sign-in form. Email and Password are validated as they change, an entry from the list
 * of remembered SignInDetails can fill them in, and the SignIn command checks the credentials
 * through IUpdaterModel. Outcomes leave the view model as MvvmLight NotificationMessages on the
 * default Messenger, identified by the string constants, for whatever listens. Error texts feed
 * HasErrors through UpdateHasErrors, and some setters raise PropertyChanging before the value
 * changes. In design mode the constructor fills in sample accounts instead of the supplied list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using CalreTec.Dictionary.Resources;
using CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms;
using CalreTec.FirmwareUpgrader.WCF.IUpdater;
using CalreTec.Reflection;
using CalreTec.Types;
using CalreTec.WPF.Localization;
using CalreTec.WPF.Validation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using MvvmValidation;


namespace MeldeDex.ViewModel
{
    public class SignInViewModel : ValidatableViewModelBase
    {
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        // MvvmLight's ViewModelBase raises no PropertyChanging, so this class does.
        protected void RaisePropertyChanging(string propertyName) => PropertyChanging?.Invoke(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));

        #region Properties

        /// <summary>
        /// Replaced by a new SignInDetails on each SignIn attempt that passes validation. The
        /// constructor starts it with empty strings.
        /// </summary>
        public SignInDetails Model { get; set; }

        public static readonly string AuthenticationUserNameSettingName = "AuthenticationUserName";
        public static readonly string AuthenticationPasswordSettingName = "AuthenticationPassword";
        public static readonly string AppplicationInfoSettingName = "AppplicationInfo";

        public IUpdaterModel UpdaterService { get; }
        public SimplePersonDetails Result { get; set; }

        /// <summary>
        /// Sent as the notification text of a NotificationMessage, so listeners must compare
        /// against these exact strings.
        /// </summary>
        public const string OkButtonMessengerNotificatonString = "OkButtonClicked";
        public const string CancelButtonMessengerNotificatonString = "CancelButtonClicked";
        public const string RegistrationButtonMessengerNotificatonString = "RegistrationButtonClicked";
        public const string ForgetPasswordMessengerNotificatonString = "ForgetPasswordButtonClicked";

        public const string IsDirtyPropertyName = "IsDirty";
        public const string TitlePropertyName = "WindowTitle";
        public const string FormTitlePropertyName = "FormTitle";
        public const string EmailPropertyName = "Email";
        public const string PasswordPropertyName = "Password";
        public const string SignInsPropertyName = "SignIns";
        public const string UserNameErrorsPropertyName = "UserNameErrors";
        public const string LoginErrorsPropertyName = "LoginErrors";
        public const string HasErrorsPropertyName = "HasErrors";
        public const string CanCreateNewUserPropertyName = "CanCreateNewUser";

        /// <summary>
        /// Set to true by every real change to Email or Password, including one made by selecting a
        /// remembered sign-in. Only the constructor assigns false.
        /// </summary>
        private bool _isDirty;
        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                if (_isDirty == value)
                    return;
                _isDirty = value;
                RaisePropertyChanged(IsDirtyPropertyName);
            }
        }

        private string _windowTitle;
        public string WindowTitle
        {
            get { return _windowTitle; }
            set
            {
                if (_windowTitle == value)
                    return;
                _windowTitle = value;
                RaisePropertyChanged(TitlePropertyName);
            }
        }

        private string _formTitle;
        public string FormTitle
        {
            get { return _formTitle; }
            set
            {
                if (_formTitle == value)
                    return;
                _formTitle = value;
                RaisePropertyChanged(FormTitlePropertyName);
            }
        }

        /// <summary>
        /// _userName is the backing field for Email.
        /// </summary>
        private string _userName;
        public string Email
        {
            get { return _userName; }
            set
            {
                if (_userName == value)
                    return;
                _userName = value;
                RaisePropertyChanged(EmailPropertyName);
                // Runs the validator's rules for Email after the change is announced. No rules are
                // registered in this class itself.
                Validator.Validate(() => Email);
                IsDirty = true;
            }
        }

        private string _password;

        public string Password
        {
            get { return _password; }
            set
            {
                if (_password == value)
                    return;
                _password = value;
                RaisePropertyChanged(PasswordPropertyName);
                // Same order as Email: notify, validate, then mark dirty.
                Validator.Validate(() => Password);
                IsDirty = true;
            }
        }

        private ObservableCollection<SignInDetails> _signIns;

        /// <summary>
        /// Raises PropertyChanging before the swap, so listeners can still read the old collection.
        /// </summary>
        public ObservableCollection<SignInDetails> SignIns
        {
            get { return _signIns; }
            set
            {
                if (_signIns == value)
                    return;

                RaisePropertyChanging(SignInsPropertyName);
                _signIns = value;
                RaisePropertyChanged(SignInsPropertyName);
            }
        }

        private SignInDetails _selectedSignIn;
        /// <summary>
        /// Has no equality check and raises no notification of its own. Choosing an entry copies
        /// its user name and password into Email and Password, and null clears both. Each of these
        /// goes through the validating, dirty-marking setters.
        /// </summary>
        public SignInDetails SelectedSignInDetails
        {
            get { return _selectedSignIn; }
            set
            {
                _selectedSignIn = value;
                if (_selectedSignIn != null)
                {
                    Email = _selectedSignIn.UserName;
                    Password = _selectedSignIn.Password;
                }
                else
                {
                    Email = null;
                    Password = null;
                }
            }
        }

        private string _userNameErrors;
        /// <summary>
        /// The order is PropertyChanging, store, PropertyChanged, then recompute HasErrors;
        /// LoginErrors follows the same order.
        /// </summary>
        public string UserNameErrors
        {
            get { return _userNameErrors; }
            set
            {
                if (_userNameErrors == value)
                    return;

                RaisePropertyChanging(UserNameErrorsPropertyName);
                _userNameErrors = value;
                RaisePropertyChanged(UserNameErrorsPropertyName);
                UpdateHasErrors();
            }
        }

        private string _loginErrors;
        public string LoginErrors
        {
            get { return _loginErrors; }
            set
            {
                if (_loginErrors == value)
                    return;

                RaisePropertyChanging(LoginErrorsPropertyName);
                _loginErrors = value;
                RaisePropertyChanged(LoginErrorsPropertyName);
                UpdateHasErrors();
            }
        }

        private bool _hasErrors;
        /// <summary>
        /// Recomputed by UpdateHasErrors whenever UserNameErrors or LoginErrors changes.
        /// </summary>
        public bool HasErrors
        {
            get { return _hasErrors; }
            set
            {
                if (_hasErrors == value)
                    return;

                RaisePropertyChanging(HasErrorsPropertyName);
                _hasErrors = value;
                RaisePropertyChanged(HasErrorsPropertyName);
            }
        }

        private bool _canCreateNewUser;
        /// <summary>
        /// A plain notifying flag that starts false.
        /// </summary>
        public bool CanCreateNewUser
        {
            get { return _canCreateNewUser; }
            set
            {
                if (_canCreateNewUser == value)
                    return;
                
                _canCreateNewUser = value;
                RaisePropertyChanged(CanCreateNewUserPropertyName);
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each command is created on first access and cached in its field, so bindings always get
        /// the same instance.
        /// </summary>
        private RelayCommand _signIn;

        public RelayCommand SignIn
        {
            get
            {
                return _signIn ?? (_signIn = new RelayCommand(
                           () =>
                           {
                               // ValidateSync runs the registered rules. Any failure stops here
                               // without calling the service.
                               if (!ValidateSync().IsValid)
                                   return;
                               Model = new SignInDetails(Email, Password);

                               // Reading Result blocks the calling thread until the task finishes.
                               // A fault surfaces there as an AggregateException and lands in the
                               // catch below.
                               var signIn = UpdaterService.SignIn(Model);
                               try
                               {
                                   // A null result is treated as rejected credentials, and any
                                   // non-null result as success.
                                   if (signIn.Result != null)
                                   {
                                       // User names are compared case-insensitively with invariant
                                       // rules, so "ABC" and "abc" count as one entry. The stored
                                       // entry keeps its own password.
                                       if (!SignIns.Any(p =>p.UserName.Equals(Model.UserName, StringComparison.InvariantCultureIgnoreCase)))
                                            SignIns.Add(Model);
                                       // Selecting Model writes the same Email and Password back,
                                       // so those setters return early on their equality checks.
                                       SelectedSignInDetails = Model;
                                       var msgOk = new NotificationMessage(this, OkButtonMessengerNotificatonString);
                                       // The OK message is sent only on success, and LoginErrors
                                       // is left unchanged.
                                       Messenger.Default.Send(msgOk);
                                   }
                                   else
                                   {
                                       LoginErrors = WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.InvalidCrredentials));
                                   }
                               }
                               catch (Exception)
                               {
                                   // Any exception from the call is reported with the same
                                   // invalid-credentials text.
                                   LoginErrors = WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.InvalidCrredentials));
                               }
                           }));
            }
            
        }

        private RelayCommand _cancel;

        public RelayCommand Cancel
        {
            get
            {
                // Cancel, Registrate and ForgetPassword only post their notification string, and
                // the work for each is done by whatever receives the message. Their can-execute
                // always returns true.
                return _cancel ?? (_cancel = new RelayCommand(
                           () =>
                           {
                               var msg = new NotificationMessage(this, CancelButtonMessengerNotificatonString);
                               Messenger.Default.Send(msg);
                           },
                           () => true));
            }
        }

        private RelayCommand _registrate;

        public RelayCommand Registrate
        {
            get
            {
                return _registrate ?? (_registrate = new RelayCommand(
                           () =>
                           {
                               var msg = new NotificationMessage(this, RegistrationButtonMessengerNotificatonString);
                               Messenger.Default.Send(msg);
                           },
                           () => true));
            }
        }

        private RelayCommand _forgetPassword;

        public RelayCommand ForgetPassword
        {
            get
            {
                return _forgetPassword ?? (_forgetPassword = new RelayCommand(
                           () =>
                           {
                               var msg = new NotificationMessage(this, ForgetPasswordMessengerNotificatonString);
                               Messenger.Default.Send(msg);
                           },
                           () => true));
            }
        }

        private RelayCommand<CancelEventArgs> _closed;

        public RelayCommand<CancelEventArgs> Closed
        {
            get
            {
                // The handler is empty, so closing through this command neither cancels the close
                // nor does anything else.
                return _closed ?? (_closed = new RelayCommand<CancelEventArgs>(
                           (args) =>
                           {

                           }));
            }
        }

        #endregion

        #region Constructors
        
        /// <summary>
        /// Passes no service and no sign-ins, so outside design mode SignIns starts empty and
        /// UpdaterService is null.
        /// </summary>
        public SignInViewModel() : this(null, null)
        {
        }

        public SignInViewModel(IUpdaterModel updaterService, IEnumerable<SignInDetails> signIns)
        {
            Model = new SignInDetails("", "");
            // A fixed English title, not a localized string.
            WindowTitle = "Person Details";

            UpdaterService = updaterService;

            // _isDirty already starts false, so this assignment raises nothing.
            IsDirty = false;

            // IsInDesignModeStatic is MvvmLight's designer check. In design mode Model gets sample
            // values and the sample accounts replace the supplied list.
            if (IsInDesignModeStatic)
            {
                Model = new SignInDetails("user@mail.example", "1234");
                var list = new List<SignInDetails>()
                {
                    new SignInDetails("user1@mail.example", "1234"),
                    new SignInDetails("user2@mail.example", "9876"),
                    new SignInDetails("user3@mail.example", "3456"),
                    new SignInDetails("user4@mail.example", "5678")
                };
                SignIns = new ObservableCollection<SignInDetails>(list);
            }
            else
            {
                // A null list becomes an empty one, so SignIns is never null and the SignIn
                // command can search and add to it.
                if (signIns == null)
                    signIns = new List<SignInDetails>();
                // The ObservableCollection copies the given items, so later additions by SignIn do
                // not reach the caller's sequence.
                SignIns = new ObservableCollection<SignInDetails>(signIns);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Example: LoginErrors "Invalid" with UserNameErrors null gives true, while both null or
        /// empty give false.
        /// </summary>
        private void UpdateHasErrors()
        {
            HasErrors = !String.IsNullOrEmpty(LoginErrors) || !String.IsNullOrEmpty(UserNameErrors);
        }

        #endregion
    }
}
