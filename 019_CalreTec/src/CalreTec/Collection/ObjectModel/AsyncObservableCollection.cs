/*
 * Captures SynchronizationContext.Current at construction and routes every collection and property
 * change notification through it. On the captured context, the base class raises the event
 * directly. From any other thread, Send blocks the changing thread until the handlers have run on
 * the captured context. If no context was captured, events fire on whichever thread makes the
 * change.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;

namespace CalreTec.Collection.ObjectModel
{
    /// <summary>
    /// An observable collection that raises its events on the synchronization context it was created on
    /// (the UI thread), whichever thread changes it.
    /// </summary>
    public class AsyncObservableCollection<T> : ObservableCollection<T>
    {
        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;

        public AsyncObservableCollection()
        {
        }

        public AsyncObservableCollection(IEnumerable<T> list) : base(list)
        {
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Send is synchronous, so the mutating call does not return until the handlers have
            // finished.
            if (_synchronizationContext == null || SynchronizationContext.Current == _synchronizationContext)
                base.OnCollectionChanged(e);
            else
                _synchronizationContext.Send(_ => base.OnCollectionChanged(e), null);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (_synchronizationContext == null || SynchronizationContext.Current == _synchronizationContext)
                base.OnPropertyChanged(e);
            else
                _synchronizationContext.Send(_ => base.OnPropertyChanged(e), null);
        }
    }
}
