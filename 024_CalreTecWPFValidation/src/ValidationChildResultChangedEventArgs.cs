/*
 * Two small data holders: event data pairing a validation result with its target, and a wrapper
 * around one IValidationRule, which CValidationHelper stores by name.
 */
using System;
using MvvmValidation;

namespace CalreTec.WPF.Validation
{
    public class ValidationChildResultChangedEventArgs : EventArgs
    {
        public ValidationResult NewResult { get; set; }
        public object Target { get; set; }

        /// <summary>
        /// The parameterless constructors leave every property null until it is set.
        /// </summary>
        public ValidationChildResultChangedEventArgs() { }

        public ValidationChildResultChangedEventArgs(object target, ValidationResult result)
        {
            NewResult = result;
            Target = target;
        }
    }

    public class ValidationRuleExtended
    {
        public IValidationRule Rule { get; set; }

        public ValidationRuleExtended() { }

        public ValidationRuleExtended(IValidationRule rule) {
            Rule = rule;
        }
    }
}
