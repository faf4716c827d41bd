using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CalreTec.Actions
{
    /// <summary>
    /// Define action to perform on object + notification
    /// </summary>
    public interface IArgumentsAction
    {
        /// <summary>
        /// Overrides current WorkingDir specified by the user when a parameter is defined in an agrs property.
        /// </summary>
        string WorkingDir { get; set; }

        /// <summary>
        /// Contains the string representing the command line argument as a parameters user gave to the system. 
        /// Used to (ideally) serialize the properties of the class.
        /// </summary>
        string Args { get; set; }

        /// <summary>
        /// Contains a dictionnary of sequentialy injected objects.
        /// </summary>
        Dictionary<string, IInjectedObject> SequentiallyInjectedObjects { get; }

        Dictionary<string, object> ParallelyInjectedObjects { get; }

        string Name { get; }

        bool InProcess { get; set; }

        int Progress { get; set; }

        Task<object> PerformAsync(object Object, CancellationToken token);
    }

    public interface IArgumentsActionData
    {
        string Name { get; }
        string Usage { get; }
    }

    /// <summary>
    /// Define an injected object
    /// </summary>
    public interface IInjectedObject : ICloneable
    {
        /// <summary>
        /// Returns the object
        /// </summary>
        object Get();

        object Get(string token);
    }
}
