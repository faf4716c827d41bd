// Stand-in for the MvvmValidation package (not served here): the outcome of one validation rule.
using System.Collections.Generic;

namespace MvvmValidation
{
    public class RuleResult
    {
        private readonly List<string> _errors = new List<string>();

        public IEnumerable<string> Errors => _errors;

        public bool IsValid => _errors.Count == 0;

        public static RuleResult Valid()
        {
            return new RuleResult();
        }

        public static RuleResult Invalid(string error)
        {
            var result = new RuleResult();
            result._errors.Add(error);
            return result;
        }
    }
}
