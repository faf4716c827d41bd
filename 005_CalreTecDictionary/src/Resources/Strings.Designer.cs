namespace CalreTec.Dictionary.Resources {
    /// <summary>
    ///   A strongly-typed resource class for Strings.resx; the WPF parts look its keys up by name
    ///   through WpfLocExtHelper.
    /// </summary>
    public class Strings {

        private static global::System.Resources.ResourceManager resourceMan;

        internal Strings() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("CalreTec.Dictionary.Resources.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        public static string Aborted => ResourceManager.GetString(nameof(Aborted));
        public static string Aborting => ResourceManager.GetString(nameof(Aborting));
        public static string AllSupportedFiles => ResourceManager.GetString(nameof(AllSupportedFiles));
        public static string All_valid => ResourceManager.GetString(nameof(All_valid));
        public static string Already_in_process => ResourceManager.GetString(nameof(Already_in_process));
        public static string CalreTecFirmwareUpdater => ResourceManager.GetString(nameof(CalreTecFirmwareUpdater));
        public static string Can_t_be_a_null => ResourceManager.GetString(nameof(Can_t_be_a_null));
        public static string Can_t_be_a_zero_length => ResourceManager.GetString(nameof(Can_t_be_a_zero_length));
        public static string Cancel => ResourceManager.GetString(nameof(Cancel));
        public static string Canceling => ResourceManager.GetString(nameof(Canceling));
        public static string Cannotupdatewithoutdevice => ResourceManager.GetString(nameof(Cannotupdatewithoutdevice));
        public static string CantCloseDuringTheUpgrade => ResourceManager.GetString(nameof(CantCloseDuringTheUpgrade));
        public static string CantOpenFileBadFormatOrCorrupted => ResourceManager.GetString(nameof(CantOpenFileBadFormatOrCorrupted));
        public static string CheckFileNameAndTryAgain => ResourceManager.GetString(nameof(CheckFileNameAndTryAgain));
        public static string CheckingForUpdate => ResourceManager.GetString(nameof(CheckingForUpdate));
        public static string Connecting => ResourceManager.GetString(nameof(Connecting));
        public static string CouldNotFindFile => ResourceManager.GetString(nameof(CouldNotFindFile));
        public static string CustomerCareWindow => ResourceManager.GetString(nameof(CustomerCareWindow));
        public static string DeviceLicenseUpdateFailed => ResourceManager.GetString(nameof(DeviceLicenseUpdateFailed));
        public static string DoYouWantToSaveTheChanges => ResourceManager.GetString(nameof(DoYouWantToSaveTheChanges));
        public static string Downloading => ResourceManager.GetString(nameof(Downloading));
        public static string ErrorFileOpening => ResourceManager.GetString(nameof(ErrorFileOpening));
        public static string ErrorOccurred => ResourceManager.GetString(nameof(ErrorOccurred));
        public static string FAQs => ResourceManager.GetString(nameof(FAQs));
        public static string FailedToSendSupportRequest => ResourceManager.GetString(nameof(FailedToSendSupportRequest));
        public static string FailedToUpdateTheDevice => ResourceManager.GetString(nameof(FailedToUpdateTheDevice));
        public static string FatalError => ResourceManager.GetString(nameof(FatalError));
        public static string File_doesn_t_exists => ResourceManager.GetString(nameof(File_doesn_t_exists));
        public static string Flasher_started => ResourceManager.GetString(nameof(Flasher_started));
        public static string ForReceivingOnlineUpdatesAndEasySupportYouNeedToSignIn => ResourceManager.GetString(nameof(ForReceivingOnlineUpdatesAndEasySupportYouNeedToSignIn));
        public static string Help => ResourceManager.GetString(nameof(Help));
        public static string Idle => ResourceManager.GetString(nameof(Idle));
        public static string InvalidCrredentials => ResourceManager.GetString(nameof(InvalidCrredentials));
        public static string InvalidEmailAddress => ResourceManager.GetString(nameof(InvalidEmailAddress));
        public static string LicenseExpired => ResourceManager.GetString(nameof(LicenseExpired));
        public static string Loading => ResourceManager.GetString(nameof(Loading));
        public static string No => ResourceManager.GetString(nameof(No));
        public static string OK => ResourceManager.GetString(nameof(OK));
        public static string PasswordLengthToLong => ResourceManager.GetString(nameof(PasswordLengthToLong));
        public static string PasswordLengthToShort => ResourceManager.GetString(nameof(PasswordLengthToShort));
        public static string PasswordNotMatch => ResourceManager.GetString(nameof(PasswordNotMatch));
        public static string PleaseContactTechnicalSupport => ResourceManager.GetString(nameof(PleaseContactTechnicalSupport));
        public static string PleaseCorrectAllErrorsInConfigurationBeforeProceeding => ResourceManager.GetString(nameof(PleaseCorrectAllErrorsInConfigurationBeforeProceeding));
        public static string PleaseEnterValidEmailAddress => ResourceManager.GetString(nameof(PleaseEnterValidEmailAddress));
        public static string PleaseTryAgainLater => ResourceManager.GetString(nameof(PleaseTryAgainLater));
        public static string Port_already_in_use => ResourceManager.GetString(nameof(Port_already_in_use));
        public static string Port_doesn_t_exists => ResourceManager.GetString(nameof(Port_doesn_t_exists));
        public static string Registaring => ResourceManager.GetString(nameof(Registaring));
        public static string RegistrationDetails => ResourceManager.GetString(nameof(RegistrationDetails));
        public static string RegistrationFailed => ResourceManager.GetString(nameof(RegistrationFailed));
        public static string RegistrationWindow => ResourceManager.GetString(nameof(RegistrationWindow));
        public static string ReinstallMessage => ResourceManager.GetString(nameof(ReinstallMessage));
        public static string Sending => ResourceManager.GetString(nameof(Sending));
        public static string SignIn => ResourceManager.GetString(nameof(SignIn));
        public static string SignInFailed => ResourceManager.GetString(nameof(SignInFailed));
        public static string SignOut => ResourceManager.GetString(nameof(SignOut));
        public static string SignOutFailed => ResourceManager.GetString(nameof(SignOutFailed));
        public static string SigningIn => ResourceManager.GetString(nameof(SigningIn));
        public static string SigningOut => ResourceManager.GetString(nameof(SigningOut));
        public static string Started => ResourceManager.GetString(nameof(Started));
        public static string Starting => ResourceManager.GetString(nameof(Starting));
        public static string Starting_flasher => ResourceManager.GetString(nameof(Starting_flasher));
        public static string String_can_t_be_null_or_empty => ResourceManager.GetString(nameof(String_can_t_be_null_or_empty));
        public static string Support => ResourceManager.GetString(nameof(Support));
        public static string TemporaryPasswrodSentToYouEmail => ResourceManager.GetString(nameof(TemporaryPasswrodSentToYouEmail));
        public static string TheDeviceIsUpToDate => ResourceManager.GetString(nameof(TheDeviceIsUpToDate));
        public static string TheSoftwareIsUpToDate => ResourceManager.GetString(nameof(TheSoftwareIsUpToDate));
        public static string TheSoftwareNeedPrerequests => ResourceManager.GetString(nameof(TheSoftwareNeedPrerequests));
        public static string ThereIsNewUpdates => ResourceManager.GetString(nameof(ThereIsNewUpdates));
        public static string ThereIsNewerVersionForYourDevice => ResourceManager.GetString(nameof(ThereIsNewerVersionForYourDevice));
        public static string UpdateDetails => ResourceManager.GetString(nameof(UpdateDetails));
        public static string UpdateDetailsFailed => ResourceManager.GetString(nameof(UpdateDetailsFailed));
        public static string UpdateDetailsWindow => ResourceManager.GetString(nameof(UpdateDetailsWindow));
        public static string UpdateFirmware => ResourceManager.GetString(nameof(UpdateFirmware));
        public static string UpdateFromTheHelpMenu => ResourceManager.GetString(nameof(UpdateFromTheHelpMenu));
        public static string UpdateUserDetails => ResourceManager.GetString(nameof(UpdateUserDetails));
        public static string UpdateWasCanceled => ResourceManager.GetString(nameof(UpdateWasCanceled));
        public static string UpdateWasNotSuccessful => ResourceManager.GetString(nameof(UpdateWasNotSuccessful));
        public static string UpdateWasSuccessful => ResourceManager.GetString(nameof(UpdateWasSuccessful));
        public static string Updating => ResourceManager.GetString(nameof(Updating));
        public static string UpdatingApplication => ResourceManager.GetString(nameof(UpdatingApplication));
        public static string UpdatingDevice => ResourceManager.GetString(nameof(UpdatingDevice));
        public static string UpdatingLicense => ResourceManager.GetString(nameof(UpdatingLicense));
        public static string Validating_arguments => ResourceManager.GetString(nameof(Validating_arguments));
        public static string WrongPhoneInternationalCode => ResourceManager.GetString(nameof(WrongPhoneInternationalCode));
        public static string WrongPhoneNumberFormat => ResourceManager.GetString(nameof(WrongPhoneNumberFormat));
        public static string Yes => ResourceManager.GetString(nameof(Yes));
        public static string YouCanOnlySaveAsThePackageFile => ResourceManager.GetString(nameof(YouCanOnlySaveAsThePackageFile));
        public static string YouCantLeaveThisEmpty => ResourceManager.GetString(nameof(YouCantLeaveThisEmpty));
        public static string YouNeedToBeOnline => ResourceManager.GetString(nameof(YouNeedToBeOnline));
        public static string YouNeedToBeOnlineToPerformThisOperation => ResourceManager.GetString(nameof(YouNeedToBeOnlineToPerformThisOperation));
    }
}
