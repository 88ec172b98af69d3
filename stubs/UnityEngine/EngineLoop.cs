// Stand-in for the Unity player loop: not Unity. Sends the script messages (Awake, OnEnable, Start,
// Update, OnDisable, OnDestroy, OnApplicationPause, OnApplicationQuit), runs coroutines and
// end-of-frame destroys, and is the host side the example drives: Frame, Run, SendToAll, Quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Every frame advances game time by exactly this many seconds, while Unity's frame length
        /// varies from frame to frame.
        /// </summary>
        public const float FrameTime = 0.02f;

        private static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<Component> Scripts = new List<Component>();
        private static readonly List<(Component Owner, IEnumerator Routine, int Frame)> Coroutines = new List<(Component, IEnumerator, int)>();
        private static readonly List<Object> DestroyQueue = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly MainLoopScheduler Scheduler = new MainLoopScheduler();

        internal static void Register(GameObject gameObject) => Objects.Add(gameObject);

        internal static IEnumerable<T> FindObjectsOfType<T>() =>
            Objects.Where(g => !g.IsDestroyed && g.activeInHierarchy).SelectMany(g => g.Components).OfType<T>().ToList();

        /// <summary>Host side: every live GameObject, active or not.</summary>
        public static IEnumerable<GameObject> AllObjects => Objects.Where(g => !g.IsDestroyed).ToList();

        internal static void Activate(GameObject gameObject)
        {
            if (!gameObject.activeInHierarchy)
                return;
            foreach (var component in gameObject.Components.ToList())
                Awaken(component);
            foreach (var child in gameObject.transform.Children.ToList())
                Activate(child.gameObject);
        }

        /// <summary>Host side: a scene load. Every root is active before the first Awake, as in Unity.</summary>
        public static void LoadScene(IEnumerable<GameObject> roots)
        {
            var list = roots.ToList();
            list.ForEach(r => r.ActiveSelf = true);
            list.ForEach(Activate);
        }

        internal static void Awaken(Component component)
        {
            if (component.IsDestroyed)
                return;
            if (!component.Awoken)
            {
                component.Awoken = true;
                Scripts.Add(component);
                Send(component, "Awake");
            }
            // Enabled is this loop's own flag, so OnEnable is sent even to a Behaviour whose
            // enabled field is false, which Unity skips.
            if (!component.Enabled && component.gameObject.activeInHierarchy)
            {
                component.Enabled = true;
                Send(component, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject gameObject)
        {
            foreach (var component in gameObject.Components.ToList())
            {
                if (component.Enabled)
                {
                    component.Enabled = false;
                    Send(component, "OnDisable");
                }
            }
            foreach (var child in gameObject.transform.Children.ToList())
                Deactivate(child.gameObject);
        }

        internal static void QueueDestroy(Object obj) => DestroyQueue.Add(obj);

        internal static void StartCoroutine(Component owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                Coroutines.Add((owner, routine, Time.frameCount));
        }

        /// <summary>Finds a message by name at any access level, base classes included, and calls it.</summary>
        private static object Send(Component component, string message, params object[] args)
        {
            var key = (component.GetType(), message);
            if (!Messages.TryGetValue(key, out var method))
            {
                for (var type = key.Item1; method == null && type != typeof(Component); type = type.BaseType)
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                Messages[key] = method;
            }
            if (method == null)
                return null;
            try
            {
                return method.Invoke(component, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        private static bool IsRunning(Component c) => !c.IsDestroyed && c.Enabled && (!(c is Behaviour b) || b.enabled);

        /// <summary>Host side: runs the action as the main loop, so task continuations come back here.</summary>
        public static void Run(Action action)
        {
            var task = new Task(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                Scheduler.Drain();
            });
            task.RunSynchronously(Scheduler);
        }

        /// <summary>Host side: one frame of FrameTime seconds.</summary>
        public static void Frame() => Run(() =>
        {
            Time.Advance(FrameTime);
            Scheduler.Drain();
            bool started;
            do
            {
                started = false;
                foreach (var script in Scripts.ToList().Where(s => !s.Started && IsRunning(s)))
                {
                    started = script.Started = true;
                    if (Send(script, "Start") is IEnumerator routine)
                        StartCoroutine(script, routine);
                }
            }
            while (started);

            foreach (var script in Scripts.ToList().Where(s => s.Started && IsRunning(s)))
                Send(script, "Update");

            // Each pending coroutine is advanced once per frame whatever it yielded, so a
            // WaitForSeconds or a nested routine lasts one frame here, unlike Unity.
            foreach (var coroutine in Coroutines.Where(c => c.Frame < Time.frameCount).ToList())
            {
                // A coroutine is dropped once its Behaviour's enabled field is false, whereas
                // Unity keeps running the coroutines of a disabled script.
                if (!IsRunning(coroutine.Owner) || !coroutine.Routine.MoveNext())
                    Coroutines.Remove(coroutine);
            }

            foreach (var obj in DestroyQueue.ToList())
                DestroyNow(obj);
            DestroyQueue.Clear();
            Scripts.RemoveAll(s => s.IsDestroyed);
        });

        private static void DestroyNow(Object obj)
        {
            if (obj is Component component)
            {
                // Destroying a component here destroys its whole GameObject, while Unity removes
                // only that component.
                obj = component.gameObject;
            }
            if (!(obj is GameObject gameObject) || gameObject.IsDestroyed)
                return;
            gameObject.SetActive(false);
            gameObject.transform.parent?.Children.Remove(gameObject.transform);
            MarkDestroyed(gameObject);
        }

        private static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.IsDestroyed = true;
            Objects.Remove(gameObject);
            foreach (var component in gameObject.Components)
            {
                component.IsDestroyed = true;
                if (component.Awoken)
                    Send(component, "OnDestroy");
            }
            foreach (var child in gameObject.transform.Children)
                MarkDestroyed(child.gameObject);
        }

        /// <summary>Host side: sends a message such as OnApplicationPause to every running script.</summary>
        public static void SendToAll(string message, params object[] args) => Run(() =>
        {
            foreach (var script in Scripts.ToList().Where(IsRunning))
                Send(script, message, args);
        });

        /// <summary>Host side: the application-quit message, then PlayerPrefs written.</summary>
        public static void Quit()
        {
            SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Runs continuations started from scripts on the main loop, never on a pool thread.</summary>
        private sealed class MainLoopScheduler : TaskScheduler
        {
            private readonly Queue<Task> _queue = new Queue<Task>();

            protected override void QueueTask(Task task)
            {
                lock (_queue)
                    _queue.Enqueue(task);
            }

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => TryExecuteTask(task);

            protected override IEnumerable<Task> GetScheduledTasks()
            {
                lock (_queue)
                    return _queue.ToArray();
            }

            public void Drain()
            {
                while (true)
                {
                    Task next;
                    lock (_queue)
                    {
                        if (_queue.Count == 0)
                            return;
                        next = _queue.Dequeue();
                    }
                    TryExecuteTask(next);
                }
            }
        }
    }
}
