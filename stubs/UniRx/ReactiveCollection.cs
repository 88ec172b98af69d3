// Stand-in for UniRx that hands the reactive work on to System.Reactive: an observable collection.
using System.Collections.ObjectModel;
using System.Reactive.Subjects;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    /// <summary>Reports each add or remove after it is made, then the count.</summary>
    public class ReactiveCollection<T> : Collection<T>
    {
        private readonly Subject<CollectionAddEvent<T>> _added = new();
        private readonly Subject<CollectionRemoveEvent<T>> _removed = new();
        private readonly Subject<int> _countChanged = new();

        public ReactiveStream<CollectionAddEvent<T>> ObserveAdd() => new(_added);

        public ReactiveStream<CollectionRemoveEvent<T>> ObserveRemove() => new(_removed);

        /// <summary>With notifyCurrentCount, the current count comes first.</summary>
        public ReactiveStream<int> ObserveCountChanged(bool notifyCurrentCount = false) =>
            new(notifyCurrentCount ? Rx.Defer(() => Rx.StartWith(_countChanged, Count)) : _countChanged);

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            _added.OnNext(new(index, item));
            _countChanged.OnNext(Count);
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            _removed.OnNext(new(index, item));
            _countChanged.OnNext(Count);
        }
    }

    public readonly record struct CollectionAddEvent<T>(int Index, T Value);

    public readonly record struct CollectionRemoveEvent<T>(int Index, T Value);
}
