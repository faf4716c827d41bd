/*
 * Reuses the registration form to edit an existing user's details. The email is locked, the titles
 * switch to the update-details strings, and the rule named by EmailDuplicationValidationRuleName
 * is removed from the validator. OkButtonMethod sends the form through
 * UpdaterService.UpdateUserDetails. It reports success as true, or failure as a localized error
 * and false.
 */
using System;
using System.Configuration;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using CalreTec.Dictionary.Resources;
using CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms;
using CalreTec.FirmwareUpgrader.WCF.IUpdater;
using CalreTec.Reflection;
using CalreTec.WPF.Localization;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using MvvmValidation;

namespace MeldeDex.ViewModel
{
    public class RegistrationUpdateFormViewModel : RegistrationFormViewModel
    {
        #region Constructors

        public RegistrationUpdateFormViewModel() : this(new RegistrationForm(), null, null)
        {
        }

        public RegistrationUpdateFormViewModel(RegistrationForm model, IUpdaterModel updater, ApplicationSettingsBase settings) : base(model, updater, settings)
        {
            IsEmailReadOnly = true;
            WindowTitle = WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.UpdateDetailsWindow));
            FormTitle = WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.UpdateDetails));
            Validator.RemoveRuleByName(EmailDuplicationValidationRuleName);

        }

        #endregion

        #region Private Methods

        protected override async Task<bool> OkButtonMethod()
        {
            // The call starts before the try block, so only a fault observed by the await is
            // caught. Any fault, whatever its type, becomes the same UpdateDetailsFailed text.
            var update = UpdaterService.UpdateUserDetails(Model as RegistrationForm);
            try
            {
                await update;
                // Clearing RegistrationErrors on success removes text left by an earlier failed
                // attempt.
                RegistrationErrors = null;
                return true;
            }
            catch (Exception)
            {
                RegistrationErrors = WpfLocExtHelper.GetUiString(ReflectionHelper.GetPropertyName(() => Strings.UpdateDetailsFailed));
                return false;
            }

        }

        #endregion

    }
}
