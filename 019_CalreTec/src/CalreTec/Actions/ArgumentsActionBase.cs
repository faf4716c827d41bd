using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using CalreTec.Actions.InjectedObjects;
using CalreTec.Logging.ContextData;
using CalreTec.Platforms.Device;
using CalreTec.Validation;
using CalreTec.WPF.Validation;
using CommandLine;
using CommandLine.Text;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using MvvmValidation;
using Error = CalreTec.Logging.ContextData.Error;

namespace CalreTec.Actions
{
    /// <summary>
    /// Base of the actions of a program element. The action's options (ArgumentsStruct) and its command
    /// line (Args, the verb followed by the options, e.g. "DeleteFileAction --fP a.bin") are kept in step:
    /// setting Args parses it into a new options object, changing an option writes Args again.
    /// </summary>
    [Serializable]
    public abstract class ArgumentsActionBase : ValidatableViewModelBase, IArgumentsAction
    {
        /// <summary>
        /// The options of an action: a CommandLineParser verb whose setters call RaiseOptionChangedEvent.
        /// </summary>
        public class Options : ValidatableViewModelBase, INotifyPropertyChanging
        {
            public event EventHandler<KeyValuePair<string, string>> OptionChanged;

            public event PropertyChangingEventHandler PropertyChanging;

            protected void RaisePropertyChanging(string propertyName)
            {
                PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
            }

            protected void RaiseOptionChangedEvent(object sender, string optionName, string value)
            {
                OptionChanged?.Invoke(sender, new KeyValuePair<string, string>(optionName, value));
            }
        }

        public const string ArgsPropertyName = "Args";
        public const string ProgressPropertyName = "Progress";
        public const string InProcessPropertyName = "InProcess";

        private string _args;
        private Options _argumentsStruct;
        private bool _inProcess;
        private int _progress;

        protected ArgumentsActionBase()
        {
            SequentiallyInjectedObjects = new Dictionary<string, IInjectedObject>();
            ParallelyInjectedObjects = new Dictionary<string, object>();
            Logger = NullLogger.Instance;
        }

        /// <summary>
        /// Path of the configuration file being edited or run; relative paths of the actions resolve against it.
        /// </summary>
        public static string ConfigurationFilePath { get; set; }

        [XmlIgnore]
        public abstract string Name { get; }

        public string Args
        {
            get => _args;
            set
            {
                if (_args == value)
                    return;
                _args = value;
                if (ArgumentsStruct != null && TryParse(value, out var parsed, out _))
                    SetArgumentsStruct(parsed);
                RaisePropertyChanged(ArgsPropertyName);
                Validator.Validate(() => Args);
            }
        }

        [XmlIgnore]
        public Options ArgumentsStruct
        {
            get => _argumentsStruct;
            protected set => SetArgumentsStruct(value);
        }

        [XmlIgnore]
        public string WorkingDir { get; set; }

        [XmlIgnore]
        public Dictionary<string, IInjectedObject> SequentiallyInjectedObjects { get; set; }

        [XmlIgnore]
        public Dictionary<string, object> ParallelyInjectedObjects { get; set; }

        [XmlIgnore]
        public ILogger Logger { get; set; }

        [XmlIgnore]
        public bool InProcess
        {
            get => _inProcess;
            set
            {
                if (_inProcess == value)
                    return;
                _inProcess = value;
                RaisePropertyChanged(InProcessPropertyName);
            }
        }

        [XmlIgnore]
        public int Progress
        {
            get => _progress;
            set
            {
                if (_progress == value)
                    return;
                _progress = value;
                RaisePropertyChanged(ProgressPropertyName);
            }
        }

        /// <summary>
        /// Optional action specific check of the options, run by the derived ArgsValidationRule.
        /// </summary>
        protected IValidator<Options> ArgumentsValidator { get; set; }

        /// <summary>
        /// Called by each derived constructor once ArgumentsStruct is set: writes Args from the options and
        /// registers the argument rule.
        /// </summary>
        protected void OnObjectCreated()
        {
            _args = FormatArgs(ArgumentsStruct);
            Validator.AddAsyncRule(() => Args, ArgsValidationRule);
        }

        /// <summary>
        /// Validates the arguments, then runs the action. The result is the input of the next action.
        /// </summary>
        public async Task<object> PerformAsync(object Object, CancellationToken token)
        {
            if (InProcess)
                throw new InvalidOperationException("Already in process.");
            InProcess = true;
            try
            {
                Progress = 0;
                await ValidateBeforeRun();
                var result = await PerformAsyncInternal(Object, token);
                Progress = 100;
                return result;
            }
            finally
            {
                InProcess = false;
            }
        }

        protected abstract Task<object> PerformAsyncInternal(object Object, CancellationToken token);

        /// <summary>
        /// Throws a ValidationException with the argument errors, if any.
        /// </summary>
        protected virtual async Task ValidateBeforeRun()
        {
            var result = await ArgsValidationRule();
            if (!result.IsValid)
                throw new ValidationException(string.Join(Environment.NewLine, result.Errors));
        }

        /// <summary>
        /// Args must parse into the options (required options given, known names, right value types) and the
        /// options' own rules must pass.
        /// </summary>
        protected virtual Task<RuleResult> ArgsValidationRule()
        {
            if (!TryParse(Args, out _, out var errors))
                return Task.FromResult(RuleResult.Invalid(string.Join(Environment.NewLine, errors)));
            var result = ArgumentsStruct.ValidateSync();
            return Task.FromResult(result.IsValid ? RuleResult.Valid() : RuleResult.Invalid(result.ToString()));
        }

        /// <summary>
        /// A new action of the same type with the same arguments, for work that must not touch this one.
        /// The parallely injected objects are shared references, not copies.
        /// </summary>
        public ArgumentsActionBase CloneForReadOnlyOperations()
        {
            var clone = (ArgumentsActionBase)Activator.CreateInstance(GetType());
            clone.Args = Args;
            clone.WorkingDir = WorkingDir;
            foreach (var injectedObject in ParallelyInjectedObjects)
                clone.ParallelyInjectedObjects.Add(injectedObject.Key, injectedObject.Value);
            return clone;
        }

        /// <summary>
        /// Creates a temporary working folder when none is set, and the folder itself when it is missing.
        /// </summary>
        protected void CreateWorkingDirIfNotExist()
        {
            if (string.IsNullOrWhiteSpace(WorkingDir))
                WorkingDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(WorkingDir);
        }

        /// <summary>
        /// Log context of this action, keyed by the serial number of the injected device information, if any.
        /// </summary>
        protected SerialNumberContextData NewContextData(object request = null, object response = null, object status = null, Error logError = null)
        {
            string serialNumber = null;
            if (SequentiallyInjectedObjects != null && SequentiallyInjectedObjects.TryGetValue("DeviceInformation", out var info))
                serialNumber = (info.Get() as IDeviceInformation)?.SerialNumber;
            return new SerialNumberContextData(serialNumber, request, response, status, logError);
        }

        /// <summary>
        /// The injected objects that conditions may read: device information and communication type.
        /// </summary>
        public static IDictionary<string, IInjectedObject> GetFilteredInjectedObjects(IDictionary<string, IInjectedObject> injectedObjects)
        {
            return injectedObjects
                .Where(p => p.Value is DeviceInformationInjectedObject || p.Value is CommTypeInjectedObject)
                .ToDictionary(p => p.Key, p => p.Value);
        }

        private void SetArgumentsStruct(Options options)
        {
            if (_argumentsStruct != null)
                _argumentsStruct.OptionChanged -= ArgumentsStruct_OptionChanged;
            _argumentsStruct = options;
            if (_argumentsStruct != null)
                _argumentsStruct.OptionChanged += ArgumentsStruct_OptionChanged;
        }

        private void ArgumentsStruct_OptionChanged(object sender, KeyValuePair<string, string> e)
        {
            _args = FormatArgs(ArgumentsStruct);
            RaisePropertyChanged(ArgsPropertyName);
        }

        private static string FormatArgs(Options options)
        {
            return options == null ? null : Parser.Default.FormatCommandLine(options);
        }

        /// <summary>
        /// Parses the command line into a new options object of ArgumentsStruct's type. The verb, when
        /// written first, is skipped.
        /// </summary>
        private bool TryParse(string args, out Options parsed, out IEnumerable<string> errors)
        {
            var type = ArgumentsStruct.GetType();
            var tokens = Regex.Matches(args ?? string.Empty, "\"([^\"]*)\"|(\\S+)")
                .Cast<Match>()
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value)
                .ToList();
            var verb = type.GetCustomAttribute<VerbAttribute>();
            if (verb != null && tokens.Count > 0 && tokens[0] == verb.Name)
                tokens.RemoveAt(0);

            using (var parser = new Parser(s => s.HelpWriter = null))
            {
                var parse = typeof(Parser).GetMethods()
                    .Single(m => m.Name == nameof(Parser.ParseArguments) && m.IsGenericMethod && m.GetGenericArguments().Length == 1
                                 && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(IEnumerable<string>))
                    .MakeGenericMethod(type);
                var result = parse.Invoke(parser, new object[] { tokens });
                if (result.GetType().GetGenericTypeDefinition() == typeof(Parsed<>))
                {
                    parsed = (Options)result.GetType().GetProperty(nameof(Parsed<object>.Value)).GetValue(result);
                    errors = Enumerable.Empty<string>();
                    return true;
                }

                var sentenceBuilder = SentenceBuilder.Create();
                parsed = null;
                errors = ((IEnumerable<CommandLine.Error>)result.GetType().GetProperty(nameof(NotParsed<object>.Errors)).GetValue(result))
                    .Select(e => sentenceBuilder.FormatError(e))
                    .ToList();
                return false;
            }
        }
    }
}
