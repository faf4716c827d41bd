/*
 * Holds the shared registry state: the metadata collection, the assemblies already scanned, and
 * one reader-writer lock common to every instance. Subclasses gather metadata and hand it to
 * Refresh, which rejects duplicate codes and then reconciles the collection by code so it mirrors
 * the array. Add and AddCatalog throw NotSupportedException unless a subclass overrides them.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using CalreTec.Serializers.AiOSerializer.KnownTypes;
using MoreLinq;

#endregion

namespace CalreTec.Serializers.AiOSerializer.AiOMessageTypesFactory.Collector {
    internal abstract class AiOMessageTypesCollectorBase : IAiOMessageTypesCollector {
        public Collection<IAiOMessageTypeMetadata> Types {
            get {
                try {
                    // The live collection is returned, not a copy, so the lock covers only the
                    // read of the reference.
                    Locker.EnterReadLock();
                    return AiOMessagesTypes;
                }
                finally {
                    if (Locker.IsReadLockHeld) Locker.ExitReadLock();
                }
            }
        }

        protected AiOMessageTypesCollectorBase() {
            AiOMessagesTypes = new Collection<IAiOMessageTypeMetadata>();
            Catalogs = new List<Assembly>();
        }

        #region Public API

        public virtual void Add(IAiOMessageTypesCollector factory) {
            throw new NotSupportedException();
        }

        public virtual void AddCatalog(Assembly catalog) {
            throw new NotSupportedException();
        }

        #endregion

        #region Private methods

        protected void Refresh(IAiOMessageTypeMetadata[] availableTypesDistinct) {
            // If any code appears twice, the method throws before the collection changes; the
            // message strings together the T of every clashing entry, with no separator.
            var duplicateTypes = availableTypesDistinct.GroupBy(x => x.AiOMessageTypeCode)
                .Where(y => y.Count() > 1).ToArray();
            if (duplicateTypes.Length > 0) {
                var errorMessage = "Following types was duplicated: ";
                foreach (var arr in duplicateTypes) {
                    foreach (var t in arr)
                        errorMessage += t.T;
                }

                throw new AiOMessageTypeFactoryException(errorMessage);
            }

            // Example: Types holds codes 1 and 2 and the array holds codes 2 and 3; code 1 is
            // removed, code 3 is added, and the existing code-2 entry stays even if the array's
            // entry differs. An empty array removes everything.
            var exceptedItems =
                Types.ExceptBy(availableTypesDistinct, x => x.AiOMessageTypeCode).ToArray();
            var newItems =
                availableTypesDistinct.ExceptBy(Types, x => x.AiOMessageTypeCode).ToList();
            foreach (var item in exceptedItems) {
                Types.Remove(item);
            }

            for (var i = 0; i < newItems.Count; i++) {
                if (Types.Contains(newItems.ElementAt(i)))
                    newItems.RemoveAt(i);
                else
                    Types.Add(newItems.ElementAt(i));
            }
        }

        #endregion

        #region Private members

        protected Collection<IAiOMessageTypeMetadata> AiOMessagesTypes;
        protected List<Assembly> Catalogs;


        /// <summary>
        /// The lock is static, so all collectors share it. Recursion support lets the thread
        /// holding the write lock in AddCatalog also take the read lock in the Types getter during
        /// Refresh.
        /// </summary>
        protected static ReaderWriterLockSlim Locker =
            new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        #endregion
    }
}
