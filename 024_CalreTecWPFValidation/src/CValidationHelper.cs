/*
 * Extends MvvmValidation's ValidationHelper so a view model can fold child view models into its
 * own validation. Each child gets a rule that runs the child's synchronous validation, and the
 * rule is stored per child so it can be removed later. A second map, keyed by name, lets a stored
 * rule be removed by name. The explicit ICValidatorHelper members forward to the inherited ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmValidation;

namespace CalreTec.WPF.Validation
{
    public class CValidationHelper : ValidationHelper, ICValidatorHelper
    {
        // each child is added as a rule that runs the child's own validation
        public readonly Dictionary<ValidatableViewModelBase, IValidationRule> ChildsValidationRules;

        /// <summary>
        /// Keyed by rule name; RemoveRuleByName looks rules up here.
        /// </summary>
        public readonly Dictionary<string, ValidationRuleExtended> ValidationRules;

        public CValidationHelper()
        {
            ChildsValidationRules = new Dictionary<ValidatableViewModelBase, IValidationRule>();
            ValidationRules = new Dictionary<string, ValidationRuleExtended>();
        }

        public IValidationRule AddChildValidatable(ValidatableViewModelBase child)
        {
            // The rule validates the child synchronously each time this helper runs its rules. Any
            // child error collapses into one invalid result whose message is the child's ToString
            // text.
            var r = AddRule(() =>
            {
                var res = child.ValidateSync();
                if (!res.IsValid)
                {
                    return RuleResult.Invalid(res.ToString());
                }

                return RuleResult.Valid();
            });

            // Dictionary.Add throws if the same child is added twice.
            ChildsValidationRules.Add(child, r);
            return r;
        }

        public void RemoveChildValidatable(ValidatableViewModelBase child)
        {
            // A child that was never added is ignored. The rule is removed from the base helper
            // first, while the map still holds it.
            if (ChildsValidationRules.Keys.Contains(child))
            {
                RemoveRule(ChildsValidationRules[child]);
                ChildsValidationRules.Remove(child);
            }
        }

        public void RemoveRuleByName(string ruleName)
        {
            // Unknown names are ignored.
            if (ValidationRules.ContainsKey(ruleName))
            {
                var rule = ValidationRules[ruleName].Rule;
                RemoveRule(rule);
            }
        }

        #region ICValidatorHelper
        /// <summary>
        /// Forwards to the inherited member, so callers using the interface get the same results as
        /// callers using the class.
        /// </summary>
        ValidationResult ICValidatorHelper.GetResult()
        {
            return GetResult();
        }

        ValidationResult ICValidatorHelper.GetResult(System.Linq.Expressions.Expression<Func<object>> propertyExpression)
        {
            return GetResult(propertyExpression);
        }

        ValidationResult ICValidatorHelper.GetResult(object target)
        {
            return GetResult(target);
        }

        event EventHandler<ValidationResultChangedEventArgs> ICValidatorHelper.ResultChanged
        {
            add
            {
                ResultChanged += value;
            }

            remove
            {
                ResultChanged -= value;
            }
        }
        #endregion
    }
}
