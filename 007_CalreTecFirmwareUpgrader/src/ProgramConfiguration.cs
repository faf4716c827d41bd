/*
 * Serializable, observable root of a firmware program: XML persists the ordered ProgramElements
 * list, while the injected-object dictionaries and logger exist only at run time. The static
 * constructor keeps the process-wide ExtraTypes list in step with the known-type and action
 * catalogs. Those catalogs register this assembly, the assemblies holding ArgumentActionNone and
 * IKnownType, and each .dll in the Actions folder under the application base directory; every
 * XmlSerializer built here and in the factory receives that list. Collection changes and element
 * property changes are all relayed as one ProgramElements change. Setting the static
 * ConfigurationFilePath cascades to ProgramElement and ArgumentsActionBase.
 */
using CalreTec.Actions;
using CalreTec.Collection.ObjectModel;
using CalreTec.Serialization;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace CalreTec.FirmwareUpgrader
{
    [Serializable]
    public class ProgramConfiguration : ViewModelBase, IProgramConfiguration
    {
        public const string ProgramElementsPropertyName = "ProgramElements";

        private AsyncObservableCollection<ProgramElement> _programElements;
        [XmlIgnore]
        public static readonly CalreTec.Types.KnownTypes.KnownTypes KnownTypes = new Types.KnownTypes.KnownTypes();
        [XmlIgnore]
        public static readonly List<Type> ExtraTypes = new List<Type>();
        [XmlIgnore]
        private static ArgumentsActionFactory _actionFactory = null;


        static ProgramConfiguration()
        {
            // Handlers are attached before any AddCatalog call below, so types announced by those
            // calls land in ExtraTypes. Action-factory items contribute only their T type.
            KnownTypes.TypesAdded += (s, e) => ExtraTypes.AddRange(e);
            KnownTypes.TypesRemoved += (s, e) => { foreach (var p in e) { ExtraTypes.Remove(p); } };
            ActionFactory.TypesAdded += (s, e) => ExtraTypes.AddRange(e.Select(p => p.T).ToArray());
            ActionFactory.TypesRemoved += (s, e) => { foreach (var p in e) { ExtraTypes.Remove(p.T); } };


            // In a designer only the handlers are wired; no catalogs or Actions plugins are
            // loaded.
            if (IsInDesignModeStatic)
                return;

            ActionFactory.AddCatalog(Assembly.GetExecutingAssembly());
            ActionFactory.AddCatalog(Assembly.GetAssembly(typeof(ArgumentActionNone)));


            KnownTypes.AddCatalog(Assembly.GetExecutingAssembly());
            KnownTypes.AddCatalog(Assembly.GetAssembly(typeof(CalreTec.Types.KnownTypes.IKnownType)));

            // BaseDirectory normally ends with a separator, so C:\App\ gives C:\App\Actions. Files
            // there are matched by a case-insensitive .dll extension and added to both catalogs.
            var actionsDir = AppDomain.CurrentDomain.BaseDirectory + "Actions";
            if (Directory.Exists(actionsDir))
            {
                var actionFiles = Directory.GetFiles(actionsDir)
                    .Where(p => Path.GetExtension(p).Equals(".dll", StringComparison.InvariantCultureIgnoreCase))
                    .ToArray();
                foreach (var actionFile in actionFiles)
                {
                    // Loading from bytes leaves the .dll file itself unlocked on disk.
                    var assembly = Assembly.Load(File.ReadAllBytes(actionFile));
                    ActionFactory.AddCatalog(assembly);
                    KnownTypes.AddCatalog(assembly);
                }
            }
        }

        /// <summary>
        /// Subscribes before anything is added, so later additions to this collection get their
        /// PropertyChanged relayed. The dictionaries start empty, which the factory's clone methods
        /// rely on.
        /// </summary>
        public ProgramConfiguration()
        {
            _programElements = new AsyncObservableCollection<ProgramElement>();
            _programElements.CollectionChanged += programElements_CollectionChanged;
            SequentiallyInjectedObjects = new Dictionary<string, IInjectedObject>();
            ParallelyInjectedObjects = new Dictionary<string, object>();

            // Design-time sample element holding two ArgumentActionNone actions, shown only in the
            // designer.
            if (IsInDesignModeStatic)
            {
                var p = new ProgramElement
                {
                    Name = "DSP OPSW",
                    Actions = new System.Collections.ObjectModel.ObservableCollection<ArgumentsActionBase>
                    {
                        new ArgumentActionNone(),
                        new ArgumentActionNone(),
                    }
                };
                _programElements.Add(p);

            }
        }

        [XmlIgnore]
        public static ArgumentsActionFactory ActionFactory
        {
            // Created on first access, which can be from the static constructor's subscriptions.
            get { return _actionFactory ?? (_actionFactory = new ArgumentsActionFactory()); }
        }
        public AsyncObservableCollection<ProgramElement> ProgramElements
        {
            get
            {
                return _programElements;
            }
            set
            {
                if (_programElements == value)
                {
                    return;
                }

                _programElements = value;
                RaisePropertyChanged(ProgramElementsPropertyName);
            }
        }

        [XmlIgnore]
        public Dictionary<string, IInjectedObject> SequentiallyInjectedObjects
        {
            get;
        }

        [XmlIgnore]
        public Dictionary<string, object> ParallelyInjectedObjects
        {
            get;
        }

        /// <summary>
        /// Serializes with ExtraTypes as it stands at call time.
        /// </summary>
        public void Save(string fileName)
        {
            Save(fileName, this);
        }

        public void Save(MemoryStream memStream)
        {
            Save(memStream, this);
        }

        public static string FirmwarePackagesLocation { get; set; }
        private static string _configurationFilePath;
        /// <summary>
        /// Static and shared by every configuration. A change flows on to
        /// ProgramElement.ConfigurationFilePath and from there to ArgumentsActionBase; an unchanged
        /// value stops the cascade.
        /// </summary>
        public static string ConfigurationFilePath
        {
            get => _configurationFilePath;
            set
            {
                if (_configurationFilePath == value)
                    return;

                _configurationFilePath = value;
                ProgramElement.ConfigurationFilePath = value;
            }
        }
        [XmlIgnore]
        public ILogger<ProgramConfiguration> Logger { get; set; }


        /// <summary>
        /// Element references are shared with src, not copied. Keys already present in the
        /// dictionaries are overwritten with the values from src.
        /// </summary>
        public void ReplaceThisLite(IProgramConfiguration src)
        {
            // Clearing first raises a Reset notification, then each Add raises its own. Dictionary
            // keys present only here are kept.
            ProgramElements.Clear();
            foreach (var p in src.SequentiallyInjectedObjects)
                SequentiallyInjectedObjects[p.Key] = p.Value;
            foreach (var p in src.ParallelyInjectedObjects)
                ParallelyInjectedObjects[p.Key] = p.Value;
            foreach (var p in src.ProgramElements)
                this.ProgramElements.Add(p);
        }

        /// <summary>
        /// Relays every collection change, and any property change on an added element, as a
        /// ProgramElements change. Bindings on the list therefore refresh when something inside an
        /// element is edited.
        /// </summary>
        private void programElements_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (var p in e.NewItems)
                    ((ProgramElement)p).PropertyChanged += (s, evt) => RaisePropertyChanged(ProgramElementsPropertyName);
            }

            RaisePropertyChanged(ProgramElementsPropertyName);
        }

        public static void Save(string fileName, IProgramConfiguration configuration)
        {
            SerializerHelper.XmlSave(fileName, configuration, ExtraTypes.ToArray());
        }
        public static void Save(MemoryStream memStream, IProgramConfiguration configuration)
        {
            SerializerHelper.XmlSave(memStream, configuration, ExtraTypes.ToArray());
        }
        /// <summary>
        /// Exposes ViewModelBase's instance IsInDesignMode through the interface.
        /// </summary>
        bool IProgramConfiguration.IsInDesignMode => IsInDesignMode;

        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
    }
}
