// Stand-in for UniRx that hands the reactive work on to System.Reactive: the OnDisable trigger
// and AddTo, which disposes a subscription when the component's GameObject is destroyed.
using System;
using System.Reactive;
using System.Reactive.Subjects;
using UnityEngine;
using UniRx.Triggers;

namespace UniRx
{
    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            var trigger = component.GetComponent<DestroyTrigger>() ?? component.gameObject.AddComponent<DestroyTrigger>();
            trigger.Destroyed.Subscribe(_ => disposable.Dispose());
            return disposable;
        }
    }
}

namespace UniRx.Triggers
{
    public static class ObservableTriggerExtensions
    {
        /// <summary>Adds the trigger to the GameObject once.</summary>
        public static ReactiveStream<Unit> OnDisableAsObservable(this Component component) =>
            new((component.GetComponent<DisableTrigger>() ?? component.gameObject.AddComponent<DisableTrigger>()).Disabled);
    }

    internal sealed class DisableTrigger : MonoBehaviour
    {
        internal readonly Subject<Unit> Disabled = new();

        private void OnDisable() => Disabled.OnNext(Unit.Default);
    }

    internal sealed class DestroyTrigger : MonoBehaviour
    {
        internal readonly Subject<Unit> Destroyed = new();

        private void OnDestroy() => Destroyed.OnNext(Unit.Default);
    }
}
