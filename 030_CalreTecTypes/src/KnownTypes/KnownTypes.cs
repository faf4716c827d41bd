/*
 * Keeps a collection of types found through System.Composition in a set of assemblies, and raises
 * events when that collection changes. AddCatalog adds an assembly to the container configuration
 * under a write lock and then calls Refresh. Refresh builds a container, fills AvailableTypes with
 * the IKnownType exports, takes each export's runtime type and reconciles Types against that list.
 * Assemblies are tracked by full name, so adding the same assembly again does nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Composition;
using System.Composition.Hosting;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace CalreTec.Types.KnownTypes
{
    [Serializable]
    public class KnownTypes
    {
        #region public types


        public delegate void TypesChangedEventHandler(object sender, Type[] changedCollection);


        #endregion

        #region fields

        /// <summary>
        /// Recursion support is needed because Refresh runs under the write lock and reads Types,
        /// whose getter takes the read lock again. The lock is static, so all instances share it.
        /// </summary>
        private static readonly ReaderWriterLockSlim Locker = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        private readonly List<string> _catalogs;
        private ContainerConfiguration _containerConfiguration;
        private readonly Collection<Type> _types;


        #endregion

        #region properties

        public Collection<Type> Types
        {
            get
            {
                try
                {
                    Locker.EnterReadLock();
                    return _types;
                }
                finally
                {
                    if (Locker.IsReadLockHeld)
                        Locker.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// SatisfyImports in Refresh fills this property, and Refresh then forces each Lazy through
        /// Value, so every export is created.
        /// </summary>
        [ImportMany]
        private IEnumerable<Lazy<IKnownType>> AvailableTypes { get; set; }


        #endregion

        #region ctor


        public KnownTypes()
        {
            _containerConfiguration = new ContainerConfiguration();
            AvailableTypes = new List<Lazy<IKnownType>>();
            _types = new Collection<Type>();
            _catalogs = new List<string>();
        }

        public KnownTypes(Assembly catalog)
            : this()
        {
            AddCatalog(catalog);
        }


        #endregion

        #region events methods

        /// <summary>
        /// Each event receives only the types that changed in one Refresh. Removals are raised
        /// before additions, and neither event fires with an empty array.
        /// </summary>
        public event TypesChangedEventHandler TypesAdded;
        public event TypesChangedEventHandler TypesRemoved;

        #endregion

        #region Assembly methods

        public void AddCatalog(Assembly assembly)
        {
            try
            {
                // The check compares full names, so a second assembly with the same identity is
                // skipped.
                if (_catalogs.Contains(assembly.FullName))
                    return;

                
                    Locker.EnterWriteLock();
                    _containerConfiguration.WithAssembly(assembly);
                    Refresh();
                    // The name is added last, so _catalogs lists only assemblies whose Refresh
                    // completed.
                    _catalogs.Add(assembly.FullName);
                
            }
            catch
            {
                _containerConfiguration = ConfigurationOf(_catalogs);
                // After the configuration is reset, the original exception still reaches the
                // caller.
                throw;
            }
            finally
            {
                if (Locker.IsWriteLockHeld)
                    Locker.ExitWriteLock();
            }
        }

        /// <summary>
        /// A configuration of the loaded assemblies whose full names are in catalogs, one assembly
        /// per name; a failed AddCatalog starts again from it, without the assembly that failed.
        /// </summary>
        public static ContainerConfiguration ConfigurationOf(ICollection<string> catalogs)
        {
            return new ContainerConfiguration().WithAssemblies(
                AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => catalogs.Contains(a.FullName))
                    .GroupBy(a => a.FullName)
                    .Select(g => g.First()));
        }

        protected void Refresh()
        {
            // A new container is built from the current configuration on each call, so the exports
            // cover every assembly added so far.
            _containerConfiguration.CreateContainer().SatisfyImports(this);

            var tempResult = AvailableTypes.Select(p => p.Value.GetType()).ToArray();
            // Example: if Types holds A and B and the container now yields B and C, then removed
            // is A and added is C.
            var removed = Types.Except(tempResult).ToArray();
            var added = tempResult.Except(Types).ToList();

            for (int i = 0; i < removed.Length; i++)
            {
                Types.Remove(removed.ElementAt(i));
            }

            for (int i = 0; i < added.Count; i++)
            {
                if (!Types.Contains(added.ElementAt(i)))
                    Types.Add(added.ElementAt(i));
                else
                    added.RemoveAt(i);
            }
            
            if (TypesRemoved != null)
            {
                if (removed.Length != 0)
                    TypesRemoved(this, removed);
            }

            if (TypesAdded != null)
            {
                if (added.Count > 0)
                    TypesAdded(this, added.ToArray());
            }
        }

        #endregion
    }
}
