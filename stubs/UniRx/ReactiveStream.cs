// Stand-in for UniRx that hands the reactive work on to System.Reactive: the stream type its calls return.
using System;
using System.Reactive;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    /// <summary>Subscribe(Action) is an instance method to win over System's extension; throws are logged.</summary>
    public class ReactiveStream<T> : IObservable<T>
    {
        private readonly IObservable<T> _source;

        internal ReactiveStream(IObservable<T> source)
        {
            _source = source;
        }

        public IDisposable Subscribe(IObserver<T> observer) => _source.Subscribe(observer);

        /// <summary>
        /// An exception from onNext is logged and the subscription keeps receiving later values,
        /// and an error from the source is only logged too; UniRx lets both escape instead.
        /// </summary>
        public IDisposable Subscribe(Action<T> onNext) => _source.Subscribe(Observer.Create<T>(value =>
        {
            try
            {
                onNext(value);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }, UnityEngine.Debug.LogException));

        public IDisposable SubscribeToText(Text text) => Subscribe(v => text.text = Convert.ToString(v));

        public IDisposable SubscribeToText(Text text, Func<T, string> selector) => Subscribe(v => text.text = selector(v));

        public ReactiveStream<T> AsObservable() => new(Rx.AsObservable(this));

        public ReactiveStream<T> Where(Func<T, bool> predicate) => new(Rx.Where(this, predicate));

        public ReactiveStream<T> Take(int count) => new(Rx.Take(this, count));

        /// <summary>Subscribes to second only once this completes.</summary>
        public ReactiveStream<T> Concat(IObservable<T> second) => new(Rx.Concat(this, second));

        public ReactiveStream<TResult> CombineLatest<TOther, TResult>(IObservable<TOther> other, Func<T, TOther, TResult> selector) =>
            new(Rx.CombineLatest(this, other, selector));

        public ReactiveStream<T> DelayFrame(int frames) => new(Rx.Delay(this, TimeSpan.FromTicks(frames), MainLoop.Frames));

        public ReactiveStream<T> Delay(TimeSpan dueTime) => new(Rx.Delay(this, dueTime, MainLoop.GameTime));

        public ReactiveStream<T> Sample(TimeSpan interval) => new(Rx.Sample(this, interval, MainLoop.GameTime));
    }
}
