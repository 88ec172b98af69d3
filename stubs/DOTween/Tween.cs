// Stand-in for DOTween (DG.Tweening), a small tween engine: not the real library. A Tween keeps its
// loop pass and the time into it; a Tweener moves one value, a Sequence places tweens and callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float Delay;
        internal int Loops = 1;
        internal LoopType LoopType;
        internal Ease Ease = Ease.OutQuad;
        internal bool Relative;
        internal TweenCallback Completed;
        internal bool Killed;
        private const float Snap = 1e-5f;   // frame sums within this of a pass end reach the end
        private readonly Object _target;
        private readonly int _createdFrame = Time.frameCount;
        private float _waited;
        private float _time;
        private int _pass;
        private bool _started;

        protected Tween(Object target) => _target = target;

        internal abstract float LoopDuration { get; }

        public float Duration(bool includeLoops = true) =>
            !includeLoops || Loops == 1 ? LoopDuration : Loops < 0 ? float.PositiveInfinity : LoopDuration * Loops;

        /// <summary>Safe mode: a tween on a destroyed object does nothing more.</summary>
        private bool TargetGone => !ReferenceEquals(_target, null) && !_target;

        private bool AtEnd => Loops > 0 && _pass == Loops - 1 && _time >= LoopDuration;

        protected virtual void Startup()
        {
        }

        /// <summary>Shows 'to' in a pass, coming from 'from' (itself passed only when fresh).</summary>
        internal abstract void Render(float from, float to, bool fresh);

        /// <summary>Driven from the frame after its creation: delay, passes, then killed.</summary>
        internal void Tick(float deltaTime)
        {
            if (Killed || Time.frameCount == _createdFrame)
                return;
            if (TargetGone)
            {
                Killed = true;
                return;
            }
            if (_waited < Delay)
            {
                _waited += deltaTime;
                if (_waited < Delay)
                    return;
                deltaTime = _waited - Delay;
            }
            float d = LoopDuration;
            int pass = d <= 0 && Loops > 0 ? Loops - 1 : _pass;
            float time = _time + deltaTime;
            while (d > 0 && time > d + Snap && (Loops < 0 || pass < Loops - 1))
            {
                time -= d;
                pass++;
            }
            Goto(pass, time > d - Snap ? d : time);
            Killed = AtEnd;
        }

        /// <summary>In a sequence: shown 'time' after its place there, either way.</summary>
        internal void RenderNested(float time)
        {
            time -= Delay;
            if (TargetGone || !_started && time < 0)
                return;
            time = Math.Max(time, 0);
            float d = LoopDuration;
            int pass = Loops > 0 && time >= Duration(true) ? Loops - 1 : d > 0 ? (int)(time / d) : 0;
            Goto(pass, Math.Clamp(time - pass * d, 0, d));
        }

        private void Goto(int pass, float time)
        {
            bool fresh = !_started, wasAtEnd = _started && AtEnd;
            bool forward = pass > _pass || pass == _pass && time >= _time;
            if (fresh)
            {
                _started = true;
                Startup();
            }
            while (_pass != pass)
            {
                Show(_pass, _time, forward ? LoopDuration : 0, fresh);
                _pass += forward ? 1 : -1;
                _time = forward ? 0 : LoopDuration;
                fresh = forward && LoopType == LoopType.Restart;
            }
            Show(pass, _time, time, fresh);
            _time = time;
            if (AtEnd && !wasAtEnd)
                Invoke(Completed);
        }

        private void Show(int pass, float from, float to, bool fresh)
        {
            if (LoopType == LoopType.Yoyo && pass % 2 == 1)   // odd yoyo passes play backwards
                Render(LoopDuration - from, LoopDuration - to, false);
            else
                Render(from, to, fresh);
        }

        internal static void Invoke(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public sealed class Tweener : Tween
    {
        private float _duration;
        private Func<Action<float>> _startup;
        private Action<float> _apply;

        private Tweener(Object target) : base(target)
        {
        }

        internal static Tweener Create<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Object target, Func<T, T, T> add, Func<T, T, float, T> lerp)
        {
            var tweener = new Tweener(target) { _duration = duration };
            tweener._startup = () =>
            {
                T start = getter();
                T end = tweener.Relative ? add(start, endValue) : endValue;
                return p => setter(lerp(start, end, p));
            };
            return DOTween.Play(tweener);
        }

        internal override float LoopDuration => _duration;

        protected override void Startup() => _apply = _startup();

        /// <summary>
        /// Only Linear, OutBack and InBack have their own curve here; every other Ease, which
        /// DOTween shapes each its own way, plays as OutQuad t(2 - t), so t = 0.5 gives 0.75.
        /// </summary>
        internal override void Render(float from, float to, bool fresh) =>
            _apply(Evaluate(Ease, _duration > 0 ? Mathf.Clamp01(to / _duration) : 1));

        /// <summary>The Back eases overshoot by the usual 1.70158.</summary>
        private static float Evaluate(Ease ease, float t) => ease switch
        {
            Ease.Linear => t,
            Ease.OutBack => 1 + (t - 1) * (t - 1) * (2.70158f * (t - 1) + 1.70158f),
            Ease.InBack => t * t * (2.70158f * t - 1.70158f),
            _ => t * (2 - t)
        };
    }

    /// <summary>Plays linearly; callbacks fire in time order as they are passed, either way.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<(float At, Tween Tween)> _tweens = new List<(float, Tween)>();
        private readonly List<(float At, TweenCallback Callback)> _callbacks = new List<(float, TweenCallback)>();
        private float _lastAppend;

        internal Sequence() : base(null)
        {
        }

        internal override float LoopDuration =>
            _tweens.Select(t => t.At + t.Tween.Delay + t.Tween.Duration(true)).Concat(_callbacks.Select(c => c.At)).DefaultIfEmpty(0).Max();

        public Sequence Append(Tween tween)
        {
            _lastAppend = LoopDuration;
            return Insert(_lastAppend, tween);
        }

        /// <summary>
        /// Join goes at the last Append's time even after an Insert; in DOTween an Insert also
        /// moves where the next Join goes.
        /// </summary>
        public Sequence Join(Tween tween) => Insert(_lastAppend, tween);

        public Sequence Insert(float atTime, Tween tween)
        {
            DOTween.Playing.Remove(tween);   // driven by this sequence only
            _tweens.Add((atTime, tween));
            return this;
        }

        public Sequence InsertCallback(float atTime, TweenCallback callback)
        {
            _callbacks.Insert(_callbacks.Count(c => c.At <= atTime), (atTime, callback));
            return this;
        }

        /// <summary>Tweens not reached yet go first, latest first, so the ones reached win.</summary>
        internal override void Render(float from, float to, bool fresh)
        {
            var order = _tweens.Where(t => t.At > to).OrderByDescending(t => t.At).Concat(_tweens.Where(t => t.At <= to).OrderBy(t => t.At));
            foreach (var (at, tween) in order.ToList())
                tween.RenderNested(to - at);
            bool forward = to >= from;
            var due = _callbacks.Where(c => forward ? (c.At > from || fresh && c.At == from) && c.At <= to : c.At >= to && c.At < from).ToList();
            if (!forward)
                due.Reverse();
            foreach (var c in due)
                Invoke(c.Callback);
        }
    }
}
