// Stand-in for UniRx that hands the reactive work on to System.Reactive: reactive properties.
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    /// <summary>Replays Value to new subscribers; notifies on a change or a forced one.</summary>
    public class ReactiveProperty<T> : ReactiveStream<T>
    {
        private readonly BehaviorSubject<T> _latest;

        public ReactiveProperty() : this(default(T))
        {
        }

        public ReactiveProperty(T initialValue) : this(new BehaviorSubject<T>(initialValue))
        {
        }

        private ReactiveProperty(BehaviorSubject<T> latest) : base(latest)
        {
            _latest = latest;
        }

        public T Value
        {
            get => _latest.Value;
            set
            {
                if (!EqualityComparer<T>.Default.Equals(_latest.Value, value))
                    _latest.OnNext(value);
            }
        }

        public void SetValueAndForceNotify(T value) => _latest.OnNext(value);

        public ReactiveStream<T> SkipLatestValueOnSubscribe() => new(Rx.Skip(_latest, 1));
    }

    public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty(int initialValue) : base(initialValue)
        {
        }
    }

    public class BoolReactiveProperty : ReactiveProperty<bool>
    {
        public BoolReactiveProperty(bool initialValue) : base(initialValue)
        {
        }
    }

    public class FloatReactiveProperty : ReactiveProperty<float>
    {
        public FloatReactiveProperty(float initialValue) : base(initialValue)
        {
        }
    }

    /// <summary>Subscribes to source at once; replays the latest distinct value.</summary>
    public class ReadOnlyReactiveProperty<T> : ReactiveStream<T>
    {
        /// <summary>
        /// Unlike UniRx, whose ReadOnlyReactiveProperty exposes its latest value as Value, this
        /// stub has no Value member, so the latest value is seen only by subscribing.
        /// </summary>
        internal ReadOnlyReactiveProperty(IObservable<T> source) : base(Rx.AutoConnect(Rx.Replay(Rx.DistinctUntilChanged(source), 1), 0))
        {
        }
    }
}
