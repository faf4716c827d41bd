/*
 * Backs a dialog in which the user enters an email address to request a password reset. A rule
 * registered in the constructor checks the email on every change. Ok checks it again, calls the
 * updater service, and on success sends an OkButtonClicked notification through the default
 * messenger before showing a confirmation. Cancel only sends CancelButtonClicked. A failed service
 * call shows a localized error and sends no notification.
 */
using CalreTec.Dictionary.Resources;
using CalreTec.FirmwareUpgrader.WCF.IUpdater;
using CalreTec.Reflection;
using CalreTec.WPF;
using CalreTec.WPF.Validation;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using MvvmValidation;
using System;
using System.Linq.Expressions;
using System.Net.Mail;
using System.Security;
using System.Windows;
using CalreTec.WPF.Localization;

namespace MeldeDex.ViewModel
{
    public class ForgetPasswordViewModel : ValidatableViewModelBase
    {
        /// <summary>
        /// Sent as the notification text of messages whose sender is this view model.
        /// </summary>
        public const string OkButtonMessengerNotificatonString = "OkButtonClicked";
        public const string CancelButtonMessengerNotificatonString = "CancelButtonClicked";

        public IUpdaterModel UpdaterService { get; }
        public IDialogService DialogServices { get; }

        public ForgetPasswordViewModel(IUpdaterModel updaterService, IDialogService dialogServices)
        {
            this.UpdaterService = updaterService;
            this.DialogServices = dialogServices;

            // Configure the validator
            Validator.AddRule(() => Email,
                () =>
                {
                    // Any exception in the rule becomes the invalid-address result, including the
                    // FormatException that MailAddress throws for a malformed address.
                    try
                    {

                        if (string.IsNullOrEmpty(Email))
                        {
                            return RuleResult.Invalid(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.YouCantLeaveThisEmpty)));
                        }
                        // The MailAddress object is built only to test the format and is then
                        // discarded; for example "name@host" passes and "name.host" fails.
                        var testMailAddress = new MailAddress(Email);
                        return RuleResult.Valid();
                    }
                    catch
                    {
                        var res = WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.InvalidEmailAddress));
                        return RuleResult.Invalid(res);
                    }
                });

        }

        private string _email;

        public string Email
        {
            get { return _email; }
            set
            {
                if (_email == value)
                    return;
                _email = value;
                RaisePropertyChanged(() => Email);
                // Validating on each change keeps the Email error state current while the user
                // types, before Ok is pressed.
                Validator.Validate(() => Email);
            }
        }

        #region Ok
        private RelayCommand _ok;

        /// <summary>
        /// Gets the Ok.
        /// </summary>
        public RelayCommand Ok
        {
            get
            {
                return _ok
                    ?? (_ok = new RelayCommand(
                    async () =>
                    {
                        // ValidateSync runs the rules again; with an invalid email nothing is sent
                        // and no message appears.
                        if (!ValidateSync().IsValid)
                            return;
                        // RelayCommand runs this async lambda without awaiting it, so exceptions
                        // are caught here rather than passed to the caller.
                        try
                        {
                            await UpdaterService.ForgetPassword(Email);
                            // Reached only after ForgetPassword completes without throwing, so a
                            // failed request never sends the Ok notification.
                            var msg = new NotificationMessage(this, OkButtonMessengerNotificatonString);
                            Messenger.Default.Send(msg);
                            DialogServices.ShowMessage(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.TemporaryPasswrodSentToYouEmail)));
                        }
                        catch (Exception)
                        {
                            DialogServices.ShowError(WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.PleaseTryAgainLater)));
                        }
                    },
                    () => true));
            }
        }
        #endregion Ok

        #region Cancel
        private RelayCommand _cancel;


        /// <summary>
        /// Gets the Cancel.
        /// </summary>
        public RelayCommand Cancel
        {
            get
            {
                return _cancel
                    ?? (_cancel = new RelayCommand(
                    () =>
                    {
                        var msg = new NotificationMessage(this, CancelButtonMessengerNotificatonString);
                        Messenger.Default.Send(msg);
                    },
                    () => true));
            }
        }
        #endregion Cancel
    }
}
