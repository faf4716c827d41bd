/*
 * Declares the contracts: ICValidatable adds synchronous validation to MvvmValidation's
 * asynchronous IValidatable. ICValidatorHelper exposes result queries, child registration and the
 * result-change event to outside code.
 */
using MvvmValidation;
using System;
using System.Linq.Expressions;

namespace CalreTec.WPF.Validation
{
    public interface ICValidatable : IValidatable
    {
        ValidationResult ValidateSync();
    }

    public interface ICValidatorHelper
    {
        ValidationResult GetResult();
        ValidationResult GetResult(Expression<Func<object>> propertyExpression);
        ValidationResult GetResult(object target);
        /// <summary>
        /// Children added here are validated whenever this helper validates.
        /// </summary>
        IValidationRule AddChildValidatable(ValidatableViewModelBase child);
        void RemoveChildValidatable(ValidatableViewModelBase child);

        event EventHandler<ValidationResultChangedEventArgs> ResultChanged;
    }

}
