/*
 * Collects IWireType exports from registered assemblies and keeps their ExportWireTypeAttribute
 * metadata in Types. AddCatalog adds an assembly to the composition configuration under a write
 * lock and calls Refresh. Refresh builds a container, imports every export, rejects code clashes
 * and compares the result with Types by wire type code. Subscribers to TypesRemoved and TypesAdded
 * then receive the entries that left or joined. The lock is static, so every factory instance
 * shares it.
 */
using MoreLinq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Composition;
using System.Composition.Hosting;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace CalreTec.Serializers.ProtoBufStyle.KnownTypes
{
    [Serializable]
    public class WireTypeFactory : IEqualityComparer
    {
        /// <summary>
        /// Recursion support lets Refresh take the read lock in the Types getter while AddCatalog
        /// already holds the write lock.
        /// </summary>
        private static readonly ReaderWriterLockSlim Locker = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        private ContainerConfiguration _containerConfiguration;
        private readonly Collection<ExportWireTypeAttribute> _types;
        /// <summary>
        /// Full names of assemblies whose Refresh succeeded; used to skip repeats and to rebuild
        /// the configuration after a failure.
        /// </summary>
        private readonly List<string> _catalogs;

        public Collection<ExportWireTypeAttribute> Types
        {
            get
            {
                try
                {
                    Locker.EnterReadLock();
                    // Returns the live collection, not a copy.
                    return _types;
                }
                finally
                {
                    if (Locker.IsReadLockHeld) Locker.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// SatisfyImports in Refresh fills this with every IWireType export visible to the current
        /// configuration, each paired with its metadata.
        /// </summary>
        [ImportMany]
        private IEnumerable<Lazy<IWireType, ExportWireTypeAttribute>> AvailableTypes { get; set; }

        public event TypesChangedEventHandler TypesAdded;

        public event TypesChangedEventHandler TypesRemoved;

        public WireTypeFactory()
        {
            _containerConfiguration = new ContainerConfiguration();
            AvailableTypes = new List<Lazy<IWireType, ExportWireTypeAttribute>>();
            _types = new Collection<ExportWireTypeAttribute>();
            _catalogs = new List<string>();
        }

        public WireTypeFactory(Assembly assembly)
        : this()
        {
            AddCatalog(assembly);
        }

        public void AddCatalog(Assembly assembly)
        {
            try
            {
                // An assembly already registered under the same full name is ignored, so adding it
                // again does not trigger another Refresh.
                if (_catalogs.Contains(assembly.FullName)) return;
                Locker.EnterWriteLock();
                _containerConfiguration.WithAssembly(assembly);
                Refresh();
                // Recorded only after Refresh succeeds, so an assembly whose exports clash never
                // enters the list.
                _catalogs.Add(assembly.FullName);
            }
            catch
            {
                // Replaces the configuration with one built by KnownTypes.ConfigurationOf from the
                // names accepted so far, which do not include the failing assembly, then rethrows.
                _containerConfiguration = global::CalreTec.Types.KnownTypes.KnownTypes.ConfigurationOf(_catalogs);
                throw;
            }
            finally
            {
                if (Locker.IsWriteLockHeld) Locker.ExitWriteLock();
            }
        }

        protected void Refresh()
        {
            _containerConfiguration.CreateContainer().SatisfyImports(this);
            var availableTypes = AvailableTypes.Select(p => p.Metadata).ToArray();
            // Exact repeats with the same code and the same type collapse to one entry; only
            // different types under one code count as a clash.
            var metadata = availableTypes.Distinct(new WireTypeMetadataEqualityComparer()).ToArray();
            var duplicated = metadata.GroupBy(x => x.WireTypeCode).Where(y => y.Count() > 1).ToArray();
            // With code 9 exported for both int and long, the message reads "Following types was
            // duplicated: WIRE TYPE 9: System.Int32, System.Int64 .", because only the last comma
            // is removed and its trailing space stays.
            if (duplicated.Length > 0)
            {
                string s = "Following types was duplicated: ";
                foreach (var duplicate in duplicated)
                {
                    s += $"WIRE TYPE {duplicate.Key}: ";
                    foreach (var type in duplicate)
                    {
                        s += type.T + ", ";
                    }
                    s = s.Remove(s.LastIndexOf(",", StringComparison.OrdinalIgnoreCase), 1);
                    s += ".";
                }
                throw new WireTypeFactoryException(s);
            }
            // Matching is by code only. Entries whose code no longer appears are removed, codes
            // not yet present are added, and an entry whose code persists stays as it is.
            var removedWireTypes = Types.ExceptBy(metadata, x => x.WireTypeCode).ToArray();
            var addedWireTypes = metadata.ExceptBy(Types, x => x.WireTypeCode).ToList();
            for (var i = 0; i < removedWireTypes.Length; i++)
            {
                Types.Remove(removedWireTypes.ElementAt(i));
            }
            for (var i = 0; i < addedWireTypes.Count; i++)
            {
                if (!Types.Contains(addedWireTypes.ElementAt(i))) Types.Add(addedWireTypes.ElementAt(i));
                else addedWireTypes.RemoveAt(i);
            }
            // The events fire after Types is updated, removals before additions, and only when
            // there is something to report.
            if (TypesRemoved != null && removedWireTypes.Length != 0)
                TypesRemoved.Invoke(this, removedWireTypes);
            if (TypesAdded != null && addedWireTypes.Count > 0)
                TypesAdded.Invoke(this, addedWireTypes.ToArray());
        }

        /// <summary>
        /// Compares any two objects with object.Equals, so two nulls are equal; the new modifier
        /// hides the inherited static Equals.
        /// </summary>
        public new bool Equals(object x, object y)
        {
            return object.Equals(x, y);
        }

        public int GetHashCode(object obj)
        {
            // Null hashes to 0; any other object uses its own GetHashCode.
            return obj == null ? 0 : obj.GetHashCode();
        }

        /// <summary>
        /// Handlers receive the factory as sender and an array of the entries that were added or
        /// removed.
        /// </summary>
        public delegate void TypesChangedEventHandler(object sender, ExportWireTypeAttribute[] changedCollection);
    }
}
