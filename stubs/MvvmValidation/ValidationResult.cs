// Stand-in for the MvvmValidation package (not served here): results of a validation pass, its
// change event arguments, the validatable contract and the exception callers throw.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MvvmValidation
{
    public class ValidationResult
    {
        public IList<string> ErrorList { get; } = new List<string>();

        public bool IsValid => ErrorList.Count == 0;

        public override string ToString()
        {
            return string.Join(Environment.NewLine, ErrorList);
        }
    }

    public class ValidationResultChangedEventArgs : EventArgs
    {
        public ValidationResultChangedEventArgs(object target, ValidationResult newResult)
        {
            Target = target;
            NewResult = newResult;
        }

        public object Target { get; }

        public ValidationResult NewResult { get; }
    }

    public interface IValidatable
    {
        Task<ValidationResult> Validate();
    }

    public class ValidationException : Exception
    {
        public ValidationException(string message) : base(message)
        {
        }
    }
}
