/*
 * Deletes one file and passes its input object on unchanged. The file is taken from the optional
 * path option or, when that is blank, from the text of the object handed in by the previous step.
 * Argument validation checks the path's form only when a path was given. A file that does not
 * exist is not treated as an error.
 */
using System;
using System.Composition;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.Actions;
using CalreTec.Exceptions;
using CalreTec.Extensions;
using CommandLine;
using MvvmValidation;

namespace CalreTec.FirmwareUpgrader.Actions
{
    /// <summary>
    ///     The action deletes a file given by the path argument or by the input object.
    /// </summary>
    [Serializable]
    [Export(typeof (IArgumentsAction))]
    [ExportMetadata("Name", ActionName)]
    [ExportMetadata("Type", typeof (DeleteFileAction))]
    public class DeleteFileAction : ArgumentsActionBase
    {
        private const string ActionName = "Delete File";

        /// <summary>
        ///     Gets the action name
        /// </summary>
        public override string Name
        {
            get { return ActionName; }
        }

        /// <summary>
        ///     DeleteFileAction's ctor.
        /// </summary>
        public DeleteFileAction()
        {
            ArgumentsStruct = new LocalOptions();

            OnObjectCreated();
        }

        /// <summary>
        /// Throws when both the path option and the input object are missing. Otherwise the option
        /// wins over Object.ToString(), and environment variables such as %TEMP% in either source
        /// are expanded before use.
        /// </summary>
        protected override Task<object> PerformAsyncInternal(object Object, CancellationToken token)
        {
            var current = (LocalOptions) ArgumentsStruct;

            if (string.IsNullOrWhiteSpace(current.Path) && Object == null)
            {
                throw new ArgumentBadFilePathException("Input object or path argument should be provided!");
            }

            var from = string.IsNullOrWhiteSpace(current.Path) ? Object.ToString() : current.Path;
            var fromPath = Environment.ExpandEnvironmentVariables(from);


            // A file that is already gone is skipped without error, so running the action twice
            // does not fail.
            if (File.Exists(fromPath))
            {
                File.Delete(fromPath);
            }

            // Completes synchronously and hands the same input object to the caller.
            var task = new TaskCompletionSource<object>();
            task.SetResult(Object);
            return task.Task;
        }

        /// <summary>
        /// Base rules come first. The path rule applies only when a path was given, because a blank
        /// path means the input object supplies the file at run time, and that cannot be checked
        /// here.
        /// </summary>
        protected override async Task<RuleResult> ArgsValidationRule()
        {
            var result = await base.ArgsValidationRule();

            if (!result.IsValid)
            {
                return result;
            }

            var localOptions = (LocalOptions) ArgumentsStruct;

            if (!string.IsNullOrWhiteSpace(localOptions.Path) && !localOptions.Path.IsValidFilePath())
            {
                return RuleResult.Invalid("Path is invalid: " + localOptions.Path);
            }

            return result;
        }

        /// <summary>
        ///     Defines all the arguments options for the delete file action
        /// </summary>
        [Verb("DeleteFileAction")]
        // ReSharper disable once ClassCanBeSealed.Global
        protected class LocalOptions : Options
        {
            private string _path;

            /// <summary>
            ///     The file to delete.
            /// </summary>
            [Option("fP", Required = false, HelpText = "File path to delete")]
            public string Path
            {
                get { return _path; }
                set
                {
                    _path = value;
                    RaiseOptionChangedEvent(this, "p", value);
                }
            }
        }
    }
}
