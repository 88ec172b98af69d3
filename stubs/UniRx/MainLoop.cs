// Stand-in for UniRx that hands the reactive work on to System.Reactive: the main-loop dispatcher.
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using UnityEngine;

namespace UniRx
{
    /// <summary>Made on first use; its Update runs the due work of both clocks.</summary>
    internal sealed class MainLoop : MonoBehaviour
    {
        /// <summary>Frames count one tick each; Time.time is rounded to the millisecond to land on whole frames.</summary>
        internal static readonly MainLoopScheduler Frames = new(() => TimeSpan.FromTicks(Time.frameCount));

        internal static readonly MainLoopScheduler GameTime = new(() => TimeSpan.FromMilliseconds(Math.Round(Time.time * 1000d)));

        private static MainLoop _instance;

        internal static void Ensure()
        {
            if (!_instance)
                _instance = new GameObject("UniRx MainLoop").AddComponent<MainLoop>();
        }

        private void Update()
        {
            Frames.RunDue();
            GameTime.RunDue();
        }
    }

    /// <summary>Now reads the clock; work is queued in due order and run by MainLoop.</summary>
    internal sealed class MainLoopScheduler : IScheduler
    {
        private readonly Func<TimeSpan> _clock;
        private readonly List<(DateTimeOffset Due, Action Run)> _queue = new();

        internal MainLoopScheduler(Func<TimeSpan> clock)
        {
            _clock = clock;
        }

        public DateTimeOffset Now => DateTimeOffset.UnixEpoch + _clock();

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action) => Schedule(state, Now, action);

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action) =>
            Schedule(state, Now + dueTime, action);

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            MainLoop.Ensure();
            var work = new SingleAssignmentDisposable();
            _queue.Insert(_queue.FindLastIndex(q => q.Due <= dueTime) + 1, (dueTime, () =>
            {
                if (!work.IsDisposed)
                    work.Disposable = action(this, state);
            }));
            return work;
        }

        internal void RunDue()
        {
            while (_queue.Count > 0 && _queue[0].Due <= Now)
            {
                Action run = _queue[0].Run;
                _queue.RemoveAt(0);
                run();
            }
        }
    }
}
