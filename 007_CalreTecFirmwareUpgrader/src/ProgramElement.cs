/*
 * Runs one step of a firmware program: a Conditions check that can skip the step, then an ordered
 * chain of actions where each action's output becomes the next one's input. A string InputObject
 * is trimmed and resolved to an absolute path, from an environment-variable path, a rooted path or
 * the folder of the static ConfigurationFilePath. Validation checks that path, and when it isn't
 * blank the first action gets it. Name, InputObject and Conditions are validated on each change.
 * Progress is the truncated average of the actions' Progress, and run-time state is kept out of
 * XML.
 */
using CalreTec.Collection.ObjectModel;
using CalreTec.Actions;
using CalreTec.Actions.Expression;
using CalreTec.Extensions;
using CalreTec.WPF.Validation;
using GalaSoft.MvvmLight;
using Microsoft.Extensions.Logging;
using MvvmValidation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using CalreTec.Actions.Expression.Validators;
using CalreTec.Serialization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace CalreTec.FirmwareUpgrader
{
    [Serializable]
    public class ProgramElement : ValidatableViewModelBase
    {
        public const string InputObjectPropertyName = "InputObject";
        public const string NamePropertyName = "Name";
        public const string ActionsPropertyName = "Actions";
        public const string ProgressPropertyName = "Progress";
        private ObservableCollection<ArgumentsActionBase> _actions;
        public const string InProcessPropertyName = "InProcess";
        public const string CurrentActionPropertyName = "CurrentAction";

        private ArgumentsActionBase _currentAction;
        private string _conditions;
        private string _name;
        private object _inputObject;
        [XmlIgnore]
        private int _progress;
        [XmlIgnore]
        private bool _inProcess;


        /// <summary>
        /// The == here compares references because the property is object-typed, so an equal but
        /// separate string still re-runs resolution. A string is trimmed and mapped into
        /// InputObjectAsFilePath; any other value sets that path to null.
        /// </summary>
        public object InputObject
        {
            get
            {
                return _inputObject;
            }
            set
            {
                if (_inputObject == value)
                {
                    return;
                }

                if (value is string inputObject)
                {

                    inputObject = inputObject.Trim();
                    _inputObject = inputObject;


                    string inputObjectAsFilePath;
                    // An environment-variable path is used only if IsValidFilePath resolves it;
                    // otherwise it falls through to the rooted, empty and relative checks.
                    if (inputObject.IsEnvironmentVaribalesPath() &&
                        inputObject.IsValidFilePath(out var resolvedInputObjectAsFilePath, out var ignored))
                    {
                        //This is a environmetal variable that resolve into a file path.
                        inputObjectAsFilePath = resolvedInputObjectAsFilePath;
                    }
                    else if (Path.IsPathRooted(inputObject))
                    {
                        inputObjectAsFilePath = Path.GetFullPath(inputObject);
                    }
                    else if (inputObject.Length == 0)
                    {
                        inputObjectAsFilePath = string.Empty;
                    }
                    else
                    {
                        // A relative input resolves against the folder of the static
                        // ConfigurationFilePath: with C:\cfg\prog.xml, fw\app.bin becomes
                        // C:\cfg\fw\app.bin. If that path is null, GetDirectoryName returns null
                        // and Path.Combine throws. With a bare prog.xml the folder is empty, and
                        // GetFullPath uses the current directory.
                        string baseDir = Path.GetDirectoryName(ConfigurationFilePath);
                        inputObjectAsFilePath = Path.Combine(baseDir, inputObject);
                        inputObjectAsFilePath = Path.GetFullPath(inputObjectAsFilePath);
                    }

                    InputObjectAsFilePath = inputObjectAsFilePath;
                }
                else
                {
                    _inputObject = value;
                    InputObjectAsFilePath = null;
                }

                RaisePropertyChanged(InputObjectPropertyName);
                // Runs after InputObjectAsFilePath is updated, because the InputObject rule reads
                // that property.
                Validator.Validate(() => InputObject);
            }
        }
        [XmlIgnore]
        public string InputObjectAsFilePath { get; private set; }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name == value)
                {
                    return;
                }

                _name = value;
                RaisePropertyChanged(NamePropertyName);
                Validator.Validate(() => Name);
            }
        }

        [XmlIgnore]
        public Dictionary<string, IInjectedObject> SequentiallyInjectedObjects { get; set; }

        [XmlIgnore]
        public Dictionary<string, object> ParallelyInjectedObjects { get; set; }

        [XmlIgnore]
        public string WorkingDir { get; set; }

        /// <summary>Gets the actions.</summary>
        /// <value>The actions.</value>
        public ObservableCollection<ArgumentsActionBase> Actions
        {
            get
            {
                return _actions;
            }
            set
            {
                if (_actions == value)
                {
                    return;
                }

                _actions = value;
                RaisePropertyChanged(ActionsPropertyName);
            }
        }
        [XmlIgnore]
        public int Progress
        {
            get
            {
                return _progress;
            }
            private set
            {
                if (_progress == value)
                    return;

                _progress = value;
                RaisePropertyChanged(ProgressPropertyName);
            }
        }
        [XmlIgnore]
        public bool InProcess
        {
            get { return _inProcess; }
            set
            {
                if (_inProcess == value)
                {
                    return;
                }

                _inProcess = value;
                RaisePropertyChanged(InProcessPropertyName);
            }
        }
        public ArgumentsActionBase CurrentAction
        {
            get
            {
                return _currentAction;
            }
            set
            {
                if (_currentAction == value)
                {
                    return;
                }

                _currentAction = value;
                RaisePropertyChanged(CurrentActionPropertyName);
            }
        }


        private static string _configurationFilePath;
        /// <summary>
        /// Static and shared by all elements. InputObject setters read it to resolve relative
        /// strings, and each change is forwarded to ArgumentsActionBase.
        /// </summary>
        public static string ConfigurationFilePath
        {
            get => _configurationFilePath;
            set
            {
                if (_configurationFilePath == value)
                    return;

                _configurationFilePath = value;
                ArgumentsActionBase.ConfigurationFilePath = value;
            }
        }


        /// <summary>
        /// Conditional expression; when it evaluates to false, ProgramAsync skips this element.
        /// </summary>
        public string Conditions
        {
            get
            {
                return _conditions;
            }
            set
            {
                if (_conditions == value)
                    return;

                _conditions = value;
                RaisePropertyChanged(nameof(Conditions));
                Validator.Validate(() => Conditions);
            }
        }


        [XmlIgnore]
        public ILogger<ProgramElement> Logger { get; set; }

        public ProgramElement()
        {
            Actions = new ObservableCollection<ArgumentsActionBase>();

            SequentiallyInjectedObjects = new Dictionary<string, IInjectedObject>();
            ParallelyInjectedObjects = new Dictionary<string, object>();
            _actions.CollectionChanged += actions_CollectionChanged;
            Validator.AddRequiredRule(() => Name, "Name is required");
            // A null path (non-string input) and an empty path both pass. Any other path must
            // resolve, carry an .out, .bin or .txt extension in any letter case, and exist.
            // C:\fw\app.BIN passes if present, while C:\fw\app.hex fails with "Bad file type".
            Validator.AddRule(() => InputObject, () =>
            {
                RuleResult result;
                var inputObjectAsFilePath = InputObjectAsFilePath;
                if (inputObjectAsFilePath != null)
                {
                    if (string.IsNullOrEmpty(inputObjectAsFilePath))
                    {
                        result = RuleResult.Valid();
                    }
                    else if (inputObjectAsFilePath.IsValidFilePath(out var resolvedInputObjectAsFilePath))
                    {
                        var ext = Path.GetExtension(resolvedInputObjectAsFilePath);
                        if (ext.Equals(".out", StringComparison.InvariantCultureIgnoreCase)
                            || ext.Equals(".bin", StringComparison.InvariantCultureIgnoreCase)
                            || ext.Equals(".txt", StringComparison.InvariantCultureIgnoreCase)
                        )
                            if (!File.Exists(resolvedInputObjectAsFilePath))
                                result = RuleResult.Invalid("File doesn't exist");
                            else
                                result = RuleResult.Valid();
                        else
                        {
                            result = RuleResult.Invalid("Bad file type");
                        }


                    }
                    else
                    {
                        result = RuleResult.Invalid($"Bad file path.");
                    }
                }
                else
                {
                    result = RuleResult.Valid();

                }

                return result;
            });


            // Validates Conditions with the no-setter conditional validator; any result other than
            // Success is reported with its message.
            Validator.AddRule(() => Conditions, () =>
            {
                var validator = new ExpressionParserValidatorFactory().GetNoSetterConditionalValidator();
                var validationResult = validator.Validate(Conditions);
                return validationResult == System.ComponentModel.DataAnnotations.ValidationResult.Success ? RuleResult.Valid() : RuleResult.Invalid(validationResult.ErrorMessage);
            });
        }

        /// <summary>
        /// InputObject is set before Actions, so a relative string resolves against
        /// ConfigurationFilePath as it is right now. The given collection replaces the one the
        /// parameterless constructor made.
        /// </summary>
        public ProgramElement(object inputObject, ObservableCollection<ArgumentsActionBase> actions) : this()
        {
            InputObject = inputObject;
            Actions = actions;
        }

        public async Task ProgramAsync(CancellationToken token)
        {
            // The guard sits before the try, so a rejected second call doesn't run the finally and
            // clear InProcess for the run already going.
            if (InProcess)
                throw new InvalidOperationException("Already in process.");

            bool deleteTmpDir = false;
            try
            {
                Logger.LogDebug($"Program element {Name} started.");

                InProcess = true;
                Progress = 0;

                // A skipped element returns with Progress still 0, and the finally still clears
                // InProcess.
                if (await SkipAction())
                {
                    Logger.LogDebug($"Skipping program element {Name}. Condition: {Conditions}");
                    return;
                }

                // With no WorkingDir set, a random temporary folder is used and removed
                // afterwards. WorkingDir is cleared again after the run.
                if (string.IsNullOrWhiteSpace(WorkingDir))
                {
                    WorkingDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
                    deleteTmpDir = true;
                }

                // The resolved path is preferred over the raw InputObject when it isn't blank;
                // after the first action, each output becomes the next input.
                var input = !string.IsNullOrWhiteSpace(InputObjectAsFilePath) ? InputObjectAsFilePath : InputObject;
                foreach (var action in Actions)
                {
                    // Cancellation is checked only between actions; stopping inside one depends on
                    // that action honoring the token.
                    token.ThrowIfCancellationRequested();
                    action.WorkingDir = WorkingDir;
                    CurrentAction = action;
                    // The action's progress changes feed item_PropertyChanged while it runs; the
                    // finally removes this handler.
                    action.PropertyChanged += item_PropertyChanged;
                    action.SequentiallyInjectedObjects = SequentiallyInjectedObjects;

                    Logger.LogDebug($"Action {action.Name} started.");
                    var output = await action.PerformAsync(input, token);
                    Logger.LogDebug($"Action {action.Name} completed.");

                    input = output;
                }
                // Set explicitly because the averaged value is truncated and can end below 100.
                Progress = 100;

                Logger.LogDebug($"Program element {Name} completed.");

            }
            catch (Exception e)
            {
                // Cancellation also arrives here and is logged as an error. The bare throw
                // rethrows with the original stack trace.
                Logger.LogError(e, e.Message);
                OnError(e);
                throw;
            }
            finally
            {
                // Also covers actions never reached; removing a handler that was never added has
                // no effect.
                foreach (var action in Actions)
                    action.PropertyChanged -= item_PropertyChanged;

                // Only a folder created by this run is deleted, recursively. A WorkingDir set by
                // the caller is kept.
                if (deleteTmpDir)
                {
                    if (!string.IsNullOrWhiteSpace(WorkingDir) && Directory.Exists(WorkingDir))
                        Directory.Delete(WorkingDir, true);
                    WorkingDir = null;
                }

                InProcess = false;

            }
        }

        /// <summary>
        /// Copies through the property setters, so InputObject is re-trimmed, re-resolved against
        /// the current ConfigurationFilePath and revalidated. Dictionary entries are shared by
        /// reference, actions become their own read-only clones, and Progress, InProcess,
        /// WorkingDir and Logger start fresh.
        /// </summary>
        public ProgramElement CloneForReadOnlyOperations()
        {
            var @new = new ProgramElement()
            {
                Name = Name,
                InputObject = InputObject,
                Conditions = Conditions,
            };

            foreach (var injectedObject in SequentiallyInjectedObjects)
                @new.SequentiallyInjectedObjects.Add(injectedObject.Key, injectedObject.Value);
            foreach (var injectedObject in ParallelyInjectedObjects)
                @new.ParallelyInjectedObjects.Add(injectedObject.Key, injectedObject.Value);

            foreach (var action in Actions)
            {
                var actionReplacement = action.CloneForReadOnlyOperations();
                @new.Actions.Add(actionReplacement);
            }

            return @new;
        }

        /// <summary>
        /// Evaluates Conditions against a filtered view of the sequential injected objects only. A
        /// true condition means run, so the result is inverted.
        /// </summary>
        protected virtual async Task<bool> SkipAction()
        {
            var dic = ArgumentsActionBase.GetFilteredInjectedObjects(SequentiallyInjectedObjects);
            var parser = new ExpressionParserFactory().GetNoSetterConditionalParser(dic);
            var result = await parser.Parse(Conditions);

            return !result;
        }

        /// <summary>
        /// Same relay as in ProgramConfiguration: edits inside any added action surface as an
        /// Actions change.
        /// </summary>
        private void actions_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (var p in e.NewItems)
                    ((ArgumentsActionBase)p).PropertyChanged += (s, evt) => RaisePropertyChanged(ActionsPropertyName);
            }

            RaisePropertyChanged(ActionsPropertyName);
        }

        /// <summary>
        /// Averages action progress with truncation. With four actions at 100, 100, 50 and 0, each
        /// weighs 0.25 and the sum is 62.5, so Progress becomes 62.
        /// </summary>
        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)

        {
            if (e.PropertyName == ProgressPropertyName)
            {
                var prgrsPerDevice = 1.0 / Actions.Count;
                var prgrssTotal = (int)Actions.Sum(item => item.Progress * prgrsPerDevice);
                Progress = prgrssTotal;
            }
        }


        protected void OnError(Exception exp,
                            string message = null,
                            [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = null,
                            [System.Runtime.CompilerServices.CallerFilePath] string callerFilePath = null,
                             [System.Runtime.CompilerServices.CallerLineNumber] int callerLineNumber = 0)
        {
        }
    }
}
