/*
 * Collects the IArgumentsAction exports of registered assemblies into AvailableActions, with one
 * entry per action type, and creates instances of them. AddCatalog registers an assembly under a
 * lock and calls Refresh. Refresh composes a new System.Composition container over every
 * registered assembly, compares the result with AvailableActions by type, and updates the
 * collection in place. It then raises TypesRemoved and TypesAdded with only the entries that
 * changed. CreateNew finds an entry by type and builds a fresh instance of it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Composition.Hosting;
using System.Linq;
using System.Reflection;

namespace CalreTec.Actions
{
    /// <summary>
    /// Catalogue of the actions (IArgumentsAction exports with "Name" and "Type" metadata) of the
    /// assemblies added with AddCatalog.
    /// </summary>
    public class ArgumentsActionFactory
    {
        /// <summary>
        /// One catalogued action: its type and metadata.
        /// </summary>
        public class ActionItem
        {
            public ActionItem(Type t, IArgumentsActionData metadata)
            {
                T = t;
                Metadata = metadata;
            }

            /// <summary>
            /// The key that Refresh and CreateNew match on: the export's "Type" metadata when
            /// present, otherwise the runtime type of the created export.
            /// </summary>
            public Type T { get; }

            public IArgumentsActionData Metadata { get; }

            /// <summary>
            /// T must have a public parameterless constructor and derive from ArgumentsActionBase,
            /// or Activator or the cast throws; every call returns a new instance.
            /// </summary>
            public ArgumentsActionBase NewActionObject()
            {
                return (ArgumentsActionBase)Activator.CreateInstance(T);
            }
        }

        /// <summary>
        /// Metadata copied from the export's metadata dictionary; a missing "Name" or "Usage" key
        /// leaves that property null.
        /// </summary>
        private class ActionData : IArgumentsActionData
        {
            public string Name { get; set; }
            public string Usage { get; set; }
        }

        public delegate void TypesChangedEventHandler(object sender, ActionItem[] changedCollection);

        /// <summary>
        /// Every assembly registered so far; each Refresh composes all of them again, not just the
        /// newest.
        /// </summary>
        private readonly List<Assembly> _catalogs = new List<Assembly>();
        private readonly object _locker = new object();

        public event TypesChangedEventHandler TypesAdded;
        public event TypesChangedEventHandler TypesRemoved;

        public ObservableCollection<ActionItem> AvailableActions { get; } = new ObservableCollection<ActionItem>();

        /// <summary>
        /// Adds the assembly's actions; an assembly already added is skipped.
        /// </summary>
        public void AddCatalog(Assembly assembly)
        {
            lock (_locker)
            {
                // Duplicates are detected by assembly full name, so registering the same assembly
                // identity twice returns early without a refresh.
                if (_catalogs.Any(p => p.FullName == assembly.FullName))
                    return;
                _catalogs.Add(assembly);
                // Runs inside the lock, so the TypesRemoved and TypesAdded handlers run while
                // _locker is held.
                Refresh();
            }
        }

        public ArgumentsActionBase CreateNew(Type t)
        {
            // First throws InvalidOperationException when no catalogued entry has exactly this
            // type.
            return AvailableActions.First(p => p.T == t).NewActionObject();
        }

        private void Refresh()
        {
            // The metadata is read as a raw dictionary so that absent keys can be tolerated
            // instead of failing composition.
            var exports = new ContainerConfiguration().WithAssemblies(_catalogs).CreateContainer()
                .GetExports<Lazy<IArgumentsAction, IDictionary<string, object>>>();
            // Without "Type" metadata, reading p.Value creates the export just to learn its type;
            // GroupBy then keeps only the first export of each type.
            var found = exports.Select(p => new ActionItem(
                    p.Metadata.TryGetValue("Type", out var type) ? (Type)type : p.Value.GetType(),
                    new ActionData
                    {
                        Name = p.Metadata.TryGetValue("Name", out var name) ? (string)name : null,
                        Usage = p.Metadata.TryGetValue("Usage", out var usage) ? (string)usage : null,
                    }))
                .GroupBy(p => p.T)
                .Select(p => p.First())
                .ToList();

            // The diff compares types only, so an entry whose type is still exported keeps its old
            // ActionItem even if its metadata changed. Both arrays are built before
            // AvailableActions is modified. Example: old {A, B} and found {B, C} give removed {A}
            // and added {C}.
            var removed = AvailableActions.Where(p => found.All(f => f.T != p.T)).ToArray();
            var added = found.Where(f => AvailableActions.All(p => p.T != f.T)).ToArray();
            foreach (var item in removed)
                AvailableActions.Remove(item);
            foreach (var item in added)
                AvailableActions.Add(item);

            // Removals are reported before additions, and each event fires only when its list is
            // non-empty.
            if (removed.Length != 0)
                TypesRemoved?.Invoke(this, removed);
            if (added.Length != 0)
                TypesAdded?.Invoke(this, added);
        }
    }
}
