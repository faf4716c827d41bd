/*
 * Finds message types exported from an assembly through System.Composition. AddCatalog builds a
 * container over that assembly, fills the ImportMany property on this instance, and passes the
 * exported metadata to the base Refresh under the shared write lock. Each container holds only the
 * newest assembly, so the registry ends up showing that assembly's exports alone.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Composition;
using System.Composition.Hosting;
using System.Linq;
using System.Reflection;
using CalreTec.Serializers.AiOSerializer.IAiOMessage;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

#endregion

namespace CalreTec.Serializers.AiOSerializer.AiOMessageTypesFactory.Collector {
    [Serializable]
    internal class AiOMessageTypesCollector<T> : AiOMessageTypesCollectorBase where T : IAiOMessageType {
        private ICollection<ExportFactory<T, ExportAiOMessageTypeAttribute>> _availableTypes;
        private ContainerConfiguration _containerConfiguration;

        [ImportMany]
        public ICollection<ExportFactory<T, ExportAiOMessageTypeAttribute>> AvailableAiOMessagesTypes {
            get { return _availableTypes; }
            // The value is copied into a List so that Refresh can clear it before the next import.
            set { _availableTypes = value.ToList(); }
        }

        #region Constructors

        public AiOMessageTypesCollector() {
            _availableTypes = new List<ExportFactory<T, ExportAiOMessageTypeAttribute>>();
        }

        public AiOMessageTypesCollector(Assembly assembly) : this() {
            AddCatalog(assembly);
        }

        #endregion

        #region Public API

        /// <summary>
        /// Sealed, so the call from the constructor cannot reach an override in a further subclass.
        /// The assembly is recorded only after Refresh succeeds, so a duplicate-code failure leaves
        /// it unregistered.
        /// </summary>
        public sealed override void AddCatalog(Assembly catalog) {
            try {
                if (Catalogs.Contains(catalog)) return;
                Locker.EnterWriteLock();
                _containerConfiguration = new ContainerConfiguration();
                _containerConfiguration.WithAssembly(catalog);
                Refresh();
                Catalogs.Add(catalog);
            }
            finally {
                if (Locker.IsWriteLockHeld) Locker.ExitWriteLock();
            }
        }

        #endregion

        #region Private methods

        private void Refresh() {
            _availableTypes.Clear();
            _containerConfiguration.CreateContainer().SatisfyImports(this);
            var arr = _availableTypes.Select(p => p.Metadata).ToArray();
            Refresh(arr);
        }

        #endregion
    }
}
