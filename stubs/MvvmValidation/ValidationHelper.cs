// Stand-in for the MvvmValidation package (not served here): keeps rules per target (a property
// name, or null for rules of the whole object), runs them sync or async, keeps each rule's last
// result and raises ResultChanged for every target whose result changed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace MvvmValidation
{
    public interface IValidationRule
    {
        object Target { get; }
    }

    public class ValidationHelper
    {
        private class Rule : IValidationRule
        {
            public object Target { get; set; }
            public bool IsAsync { get; set; }
            public Func<Task<RuleResult>> Check { get; set; }
        }

        private readonly List<Rule> _rules = new List<Rule>();
        private readonly Dictionary<Rule, RuleResult> _results = new Dictionary<Rule, RuleResult>();

        public event EventHandler<ValidationResultChangedEventArgs> ResultChanged;

        public IValidationRule AddRule(Func<RuleResult> validate)
        {
            return Add(null, false, () => Task.FromResult(validate()));
        }

        public IValidationRule AddRule(Expression<Func<object>> target, Func<RuleResult> validate)
        {
            return Add(GetName(target), false, () => Task.FromResult(validate()));
        }

        public IValidationRule AddAsyncRule(Expression<Func<object>> target, Func<Task<RuleResult>> validate)
        {
            return Add(GetName(target), true, validate);
        }

        public IValidationRule AddRequiredRule(Expression<Func<object>> target, string errorMessage)
        {
            var getValue = target.Compile();
            return AddRule(target, () =>
            {
                var value = getValue();
                return value == null || value is string s && string.IsNullOrWhiteSpace(s)
                    ? RuleResult.Invalid(errorMessage)
                    : RuleResult.Valid();
            });
        }

        public void RemoveRule(IValidationRule rule)
        {
            lock (_rules)
            {
                _rules.Remove((Rule)rule);
                _results.Remove((Rule)rule);
            }
            ResultChanged?.Invoke(this, new ValidationResultChangedEventArgs(rule.Target, GetResult(rule.Target)));
        }

        public ValidationResult GetResult()
        {
            return Combine(r => true);
        }

        public ValidationResult GetResult(Expression<Func<object>> target)
        {
            return GetResult((object)GetName(target));
        }

        public ValidationResult GetResult(object target)
        {
            return Combine(r => Equals(r.Target, target));
        }

        public ValidationResult Validate(Expression<Func<object>> target)
        {
            var name = GetName(target);
            return Run(SelectRules(r => Equals(r.Target, name)), false).GetAwaiter().GetResult();
        }

        public ValidationResult ValidateAll()
        {
            return Run(SelectRules(r => true), false).GetAwaiter().GetResult();
        }

        public Task<ValidationResult> ValidateAllAsync()
        {
            var rules = SelectRules(r => true);
            return Task.Run(() => Run(rules, true));
        }

        private IValidationRule Add(object target, bool isAsync, Func<Task<RuleResult>> check)
        {
            var rule = new Rule { Target = target, IsAsync = isAsync, Check = check };
            lock (_rules)
                _rules.Add(rule);
            return rule;
        }

        private List<Rule> SelectRules(Func<Rule, bool> filter)
        {
            lock (_rules)
                return _rules.Where(filter).ToList();
        }

        // A synchronous pass runs async rules on the thread pool so that their continuations
        // cannot wait for the blocked calling thread.
        private async Task<ValidationResult> Run(List<Rule> rules, bool async)
        {
            var targets = rules.Select(r => r.Target).Distinct().ToList();
            var before = targets.Select(t => GetResult(t).ToString()).ToList();
            foreach (var rule in rules)
            {
                var result = async || !rule.IsAsync ? await rule.Check() : Task.Run(rule.Check).GetAwaiter().GetResult();
                lock (_rules)
                {
                    if (_rules.Contains(rule))
                        _results[rule] = result;
                }
            }

            for (int i = 0; i < targets.Count; i++)
            {
                var after = GetResult(targets[i]);
                if (after.ToString() != before[i])
                    ResultChanged?.Invoke(this, new ValidationResultChangedEventArgs(targets[i], after));
            }

            return Combine(rules.Contains);
        }

        private ValidationResult Combine(Func<Rule, bool> filter)
        {
            var result = new ValidationResult();
            lock (_rules)
            {
                foreach (var rule in _rules.Where(filter))
                {
                    if (_results.TryGetValue(rule, out var ruleResult))
                        foreach (var error in ruleResult.Errors)
                            result.ErrorList.Add(error);
                }
            }
            return result;
        }

        private static string GetName(Expression<Func<object>> target)
        {
            var body = target.Body is UnaryExpression unary ? unary.Operand : target.Body;
            return ((MemberExpression)body).Member.Name;
        }
    }

    /// <summary>
    /// Unlike the MvvmValidation class, which implements IDataErrorInfo, this stub declares no
    /// interface. Its indexer and Error give null when valid, otherwise the errors joined by
    /// newlines.
    /// </summary>
    public class DataErrorInfoAdapter
    {
        private readonly ValidationHelper _validator;

        public DataErrorInfoAdapter(ValidationHelper validator)
        {
            _validator = validator;
        }

        public string this[string columnName]
        {
            get
            {
                var result = _validator.GetResult(columnName);
                return result.IsValid ? null : result.ToString();
            }
        }

        public string Error
        {
            get
            {
                var result = _validator.GetResult();
                return result.IsValid ? null : result.ToString();
            }
        }
    }
}
