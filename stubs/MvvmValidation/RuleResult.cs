// Stand-in for the MvvmValidation package (not served here): the outcome of one validation rule.
using System.Collections.Generic;
using System.Linq;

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

        // Results are equal when they hold the same errors, as callers compare with RuleResult.Valid().
        public override bool Equals(object obj)
        {
            return obj is RuleResult other && _errors.SequenceEqual(other._errors);
        }

        public override int GetHashCode()
        {
            return _errors.Aggregate(0, (hash, error) => hash * 31 + (error?.GetHashCode() ?? 0));
        }
    }
}
