// Stand-in for DOTween (DG.Tweening), a small tween engine: not the real library. Entry points,
// delegates, enums, and the hidden updater that drives playing tweens each frame by Time.deltaTime.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        Linear,
        OutQuad,
        OutBack,
        InBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        Fast
    }

    public enum LogBehaviour
    {
        Default,
        Verbose,
        ErrorsOnly
    }

    public static class DOTween
    {
        internal static readonly List<Tween> Playing = new List<Tween>();
        private static TweenUpdater _updater;

        /// <summary>Safe mode is always on; nothing is recycled or logged.</summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) => EnsureUpdater();

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            ShortcutExtensions.Vector(null, getter, setter, endValue, duration);

        public static Sequence Sequence() => Play(new Sequence());

        internal static T Play<T>(T tween) where T : Tween
        {
            EnsureUpdater();
            Playing.Add(tween);
            return tween;
        }

        private static void EnsureUpdater()
        {
            if (!_updater)
                _updater = new GameObject("[DOTween]").AddComponent<TweenUpdater>();
        }
    }

    internal sealed class TweenUpdater : MonoBehaviour
    {
        private void Update()
        {
            foreach (var tween in DOTween.Playing.ToList())
                tween.Tick(Time.deltaTime);
            DOTween.Playing.RemoveAll(t => t.Killed);
        }
    }
}
