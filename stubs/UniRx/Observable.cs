// Stand-in for UniRx that hands the reactive work on to System.Reactive: the frame timer and extensions.
using System;
using System.Reactive;
using System.Reactive.Disposables;
using UnityEngine.Events;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        /// <summary>One value after that many frames, then completes.</summary>
        public static ReactiveStream<long> TimerFrame(int frames) => new(Rx.Timer(TimeSpan.FromTicks(frames), MainLoop.Frames));

        public static ReadOnlyReactiveProperty<T> ToReadOnlyReactiveProperty<T>(this IObservable<T> source) => new(source);

        public static ReactiveStream<Unit> OnClickAsObservable(this Button button) =>
            new(Rx.Create<Unit>(observer =>
            {
                UnityAction call = () => observer.OnNext(Unit.Default);
                button.onClick.AddListener(call);
                return Disposable.Create(() => button.onClick.RemoveListener(call));
            }));

        /// <summary>Changes only.</summary>
        public static ReactiveStream<T> AsObservable<T>(this UnityEvent<T> unityEvent) =>
            new(Rx.Create<T>(observer =>
            {
                UnityAction<T> call = observer.OnNext;
                unityEvent.AddListener(call);
                return Disposable.Create(() => unityEvent.RemoveListener(call));
            }));

        /// <summary>These three give the current value first, then changes.</summary>
        public static ReactiveStream<float> OnValueChangedAsObservable(this Slider slider) =>
            FromEvent(slider.onValueChanged, () => slider.value);

        public static ReactiveStream<bool> OnValueChangedAsObservable(this Toggle toggle) =>
            FromEvent(toggle.onValueChanged, () => toggle.isOn);

        public static ReactiveStream<int> OnValueChangedAsObservable(this Dropdown dropdown) =>
            FromEvent(dropdown.onValueChanged, () => dropdown.value);

        private static ReactiveStream<T> FromEvent<T>(UnityEvent<T> unityEvent, Func<T> current) =>
            new(Rx.Defer(() => Rx.StartWith(unityEvent.AsObservable(), current())));
    }
}
