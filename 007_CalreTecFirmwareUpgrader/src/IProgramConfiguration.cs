/*
 * Contract for a firmware program configuration: an observable, ordered element list that gets
 * saved, injected-object dictionaries for run time, a light in-place replace, and property change
 * events.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using CalreTec.Actions;
using Microsoft.Extensions.Logging;

namespace CalreTec.FirmwareUpgrader
{
    public interface IProgramConfiguration
    {
        CalreTec.Collection.ObjectModel.AsyncObservableCollection<CalreTec.FirmwareUpgrader.ProgramElement> ProgramElements { get; set; }

        Dictionary<string, IInjectedObject> SequentiallyInjectedObjects { get; }
        Dictionary<string, object> ParallelyInjectedObjects { get; }

        void Save(string fileName);
        void Save(MemoryStream memStream);

        void ReplaceThisLite(IProgramConfiguration src);



        /// <summary>
        /// ProgramConfiguration meets this through the Cleanup it inherits from MVVM Light's
        /// ViewModelBase.
        /// </summary>
        void Cleanup();

        bool IsInDesignMode { get; }

        ILogger<ProgramConfiguration> Logger { get; set; }

        event PropertyChangedEventHandler PropertyChanged;
        event PropertyChangingEventHandler PropertyChanging;
    }
}
