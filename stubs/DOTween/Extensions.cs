// Stand-in for DOTween (DG.Tweening), a small tween engine: not the real library. The chained
// settings, which return the tween they are called on, and the shortcuts on Unity components.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>Tweens default to OutQuad; sequences play linearly whatever is set.</summary>
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.Ease = ease;
            return tween;
        }

        /// <summary>-1 loops forever; odd Yoyo passes play backwards.</summary>
        public static T SetLoops<T>(this T tween, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            // DOTween ignores SetLoops once a tween has started; here Loops is read every tick, so
            // a late call still counts.
            tween.Loops = loops < 0 ? -1 : Math.Max(loops, 1);
            tween.LoopType = loopType;
            return tween;
        }

        public static T SetRelative<T>(this T tween) where T : Tween
        {
            tween.Relative = true;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.Delay = delay;
            return tween;
        }

        /// <summary>Called once the tween has played all its loops; never for infinite loops.</summary>
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.Completed = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform transform, Vector3 endValue, float duration) =>
            Vector(transform, () => transform.localScale, v => transform.localScale = v, endValue, duration);

        public static Tweener DOScaleY(this Transform transform, float endValue, float duration) =>
            Number(transform, () => transform.localScale.y, y => transform.localScale.y = y, endValue, duration);

        public static Tweener DOMove(this Transform transform, Vector3 endValue, float duration) =>
            Vector(transform, () => transform.position, v => transform.position = v, endValue, duration);

        public static Tweener DOMoveX(this Transform transform, float endValue, float duration) =>
            Number(transform, () => transform.position.x, x => transform.position = new Vector3(x, transform.position.y, transform.position.z), endValue, duration);

        public static Tweener DOMoveY(this Transform transform, float endValue, float duration) =>
            Number(transform, () => transform.position.y, y => transform.position = new Vector3(transform.position.x, y, transform.position.z), endValue, duration);

        /// <summary>Local euler angles; Fast turns each axis the short way round.</summary>
        public static Tweener DORotate(this Transform transform, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Tweener.Create(() => transform.localEulerAngles, v => transform.localEulerAngles = v, endValue, duration, transform,
                (a, b) => a + b, (a, b, p) => a + new Vector3(Turn(b.x - a.x), Turn(b.y - a.y), Turn(b.z - a.z)) * p);

        public static Tweener DOColor(this SpriteRenderer renderer, Color endValue, float duration) =>
            Tweener.Create(() => renderer.color, c => renderer.color = c, endValue, duration, renderer,
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a), Color.LerpUnclamped);

        internal static Tweener Vector(Transform target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration) =>
            Tweener.Create(get, set, end, duration, target, (a, b) => a + b, Vector3.LerpUnclamped);

        private static Tweener Number(Transform target, DOGetter<float> get, DOSetter<float> set, float end, float duration) =>
            Tweener.Create(get, set, end, duration, target, (a, b) => a + b, (a, b, p) => a + (b - a) * p);

        /// <summary>
        /// Wraps an angle difference into -180..180, e.g. 270 to -90, whatever mode DORotate got;
        /// in DOTween the mode does matter, and DORotate tweens the world rotation, with
        /// DOLocalRotate the local one.
        /// </summary>
        private static float Turn(float degrees) => degrees - 360 * (float)Math.Floor((degrees + 180) / 360);
    }
}
