/*
 * A do-nothing action exported under the name "None". It runs with empty options and returns its
 * input as its result, so a chain of actions passes data through it unchanged.
 */
using System;
using System.Composition;
using System.Threading;
using System.Threading.Tasks;
using CommandLine;

namespace CalreTec.Actions
{
    /// <summary>
    /// The empty action a new program step starts with: passes its input on unchanged.
    /// </summary>
    [Serializable]
    [Export(typeof(IArgumentsAction))]
    [ExportMetadata("Name", ActionName)]
    [ExportMetadata("Type", typeof(ArgumentActionNone))]
    public class ArgumentActionNone : ArgumentsActionBase
    {
        private const string ActionName = "None";

        public override string Name => ActionName;

        /// <summary>
        /// ArgumentsStruct has to be set before OnObjectCreated, because that call formats Args
        /// from it and adds the argument rule.
        /// </summary>
        public ArgumentActionNone()
        {
            ArgumentsStruct = new LocalOptions();
            OnObjectCreated();
        }

        protected override Task<object> PerformAsyncInternal(object Object, CancellationToken token)
        {
            // The returned task is already complete, so PerformAsync moves Progress straight from
            // 0 to 100.
            return Task.FromResult(Object);
        }

        [Verb(nameof(ArgumentActionNone))]
        public class LocalOptions : Options
        {
        }
    }
}
