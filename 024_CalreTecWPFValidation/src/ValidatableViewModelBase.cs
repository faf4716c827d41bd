/*
 * Base class for MVVM Light view models that validate through a CValidationHelper. It publishes
 * the outcome as the bindable IsValid and ValidationErrorsString properties and through
 * IDataErrorInfo for WPF bindings. Validate runs the rules asynchronously and applies the result
 * on the calling synchronization context. ValidateSync blocks, and parents call it for their
 * children. Every ResultChanged from the helper refreshes the summary from the helper's overall
 * result, then raises PropertyChanged for the affected property so bindings re-read its errors.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Xml.Serialization;
using GalaSoft.MvvmLight;
using MvvmValidation;

namespace CalreTec.WPF.Validation
{
    public abstract class ValidatableViewModelBase : ViewModelBase, ICValidatable, IDataErrorInfo
    {
        protected Action<ValidationResult> OnAsyncValidationHandle;

        #region IsValid
        public const string IsValidPropertyName = "IsValid";
        private bool? _isValid;
        /// <summary>
        /// Gets the IsValid property.
        /// </summary>
        [XmlIgnore]
        public bool? IsValid
        {
            get => _isValid;
            private set
            {
                bool? oldValue = _isValid;
                // Equal values return early, so PropertyChanged fires only on a real change.
                if (oldValue == value)
                {
                    return;
                }

                _isValid = value;

                RaisePropertyChanged(IsValidPropertyName);
            }
        }
        #endregion

        #region ValidationErrorsString
        public const string ValidationErrorsStringPropertyName = "ValidationErrorsString";
        private string _validationErrorsString;
        [XmlIgnore]
        public string ValidationErrorsString
        {
            get => _validationErrorsString;
            private set
            {
                if (_validationErrorsString == value)
                {
                    return;
                }

                _validationErrorsString = value;

                RaisePropertyChanged(ValidationErrorsStringPropertyName);
            }
        }
        #endregion

        /// <summary>
        /// Subclasses add their rules here; IValidator exposes the same instance through the
        /// interface.
        /// </summary>
        protected CValidationHelper Validator { get; }

        [XmlIgnore]
        public ICValidatorHelper IValidator { get; }
        private DataErrorInfoAdapter DataErrorInfoAdapter { get; }

        protected ValidatableViewModelBase()
        {
            Validator = new CValidationHelper();
            IValidator = Validator;

            // Subscribed before HookUpValidationNotification, so on each change the summary
            // updates before the property notification is raised.
            Validator.ResultChanged += Validator_ResultChanged;

            // Initial state
            IsValid = true;
            // Serves the IDataErrorInfo indexer and Error from the helper's current results.
            DataErrorInfoAdapter = new DataErrorInfoAdapter(Validator);

            OnCreated();
        }

        public void Validate()
        {
            // Throws if the calling thread has no current synchronization context, so call
            // Validate from the UI thread.
            var syncContextTs = TaskScheduler.FromCurrentSynchronizationContext();

            // The continuation runs on the captured context, so the summary properties change on
            // the UI thread.
            var t = Validator.ValidateAllAsync();

            // validate for errors
            t.ContinueWith(r => 
                OnValidateAllCompleted(r.Result), syncContextTs);
        }
        
        /// <summary>
        /// Used by a parent's child rule.
        /// </summary>
        public ValidationResult ValidateSync()
        {
            ValidationResult result = Validator.ValidateAll();
            UpdateValidationSummary(result);

            return result;
        }

        private void OnValidateAllCompleted(ValidationResult validationResult)
        {
            UpdateValidationSummary(validationResult);
        }

        protected void UpdateValidationSummary(ValidationResult validationResult)
        {
            IsValid = validationResult.IsValid;
            ValidationErrorsString = validationResult.ToString();
        }

        /// <summary>
        /// Ignores the event data and re-reads the overall result, so the summary covers every
        /// rule, not just the one that changed.
        /// </summary>
        protected virtual void Validator_ResultChanged(object sender, ValidationResultChangedEventArgs e)
        {
            ValidationResult result = Validator.GetResult();
            UpdateValidationSummary(result);
        }

        private void OnCreated()
        {
            HookUpValidationNotification();
        }

        /// <summary>
        /// Returns the helper's task without updating the summary directly; ResultChanged may still
        /// refresh it.
        /// </summary>
        Task<ValidationResult> IValidatable.Validate()
        {
            return Validator.ValidateAllAsync();
        }

        #region IDataErrorInfo
        /// <summary>
        /// WPF calls this per bound property name and shows the returned error text.
        /// </summary>
        public string this[string columnName] => DataErrorInfoAdapter[columnName];
        public string Error => DataErrorInfoAdapter.Error;
        #endregion

        private void HookUpValidationNotification() 
        {
            Validator.ResultChanged += (o, e) =>
            {
                // Target = null is shared state (see GetResult method).
                string property = e.Target as string;
                // For example, a target "Name" raises PropertyChanged("Name") so WPF re-queries
                // this["Name"]. A null or non-string target raises nothing.
                if (!string.IsNullOrEmpty(property))
                {
                    RaisePropertyChanged(property);
                }
            };
        }
    }
}
