// Stand-in for UniRx that hands the reactive work on to System.Reactive: the OnDisable trigger.
using System.Reactive;
using System.Reactive.Subjects;
using UnityEngine;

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
}
