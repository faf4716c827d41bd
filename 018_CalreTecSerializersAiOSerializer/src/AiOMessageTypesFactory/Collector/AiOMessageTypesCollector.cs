/*
 * Combines child collectors into one registry. Each new assembly is passed to every child. After
 * each change, the child's types are joined with this registry's own entries and checked by the
 * base Refresh. Catalogs are recorded only after every child has been handled.
 */
#region Using Directives
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalreTec.Serializers.AiOSerializer.KnownTypes;

#endregion

namespace CalreTec.Serializers.AiOSerializer.AiOMessageTypesFactory.Collector {
    internal class AiOMessageTypesCollector : AiOMessageTypesCollectorBase {
        #region Constructors

        public AiOMessageTypesCollector() {
            _collectorsList = new List<IAiOMessageTypesCollector>();
        }

        #endregion

        #region Public API

        public override void Add(IAiOMessageTypesCollector collector) {
            if (_collectorsList.Contains(collector)) return;
            // A child that joins late first gets every catalog already registered, so it scans the
            // same assemblies as earlier children.
            foreach (var c in Catalogs) collector.AddCatalog(c);
            Refresh(collector);
            _collectorsList.Add(collector);
        }

        public override void AddCatalog(Assembly catalog) {
            if (Catalogs.Contains(catalog)) return;
            foreach (var t in _collectorsList) {
                t.AddCatalog(catalog);
                Refresh(t);
            }

            Catalogs.Add(catalog);
        }

        #endregion

        #region Private members

        private readonly List<IAiOMessageTypesCollector> _collectorsList;

        /// <summary>
        /// The two lists are joined, not merged, so a code present both here and in the child
        /// counts as a duplicate and makes the base Refresh throw.
        /// </summary>
        private void Refresh(IAiOMessageTypes collector) {
            var arr = AiOMessagesTypes.Concat(collector.Types).ToArray();
            Refresh(arr);
        }

        #endregion
    }
}
