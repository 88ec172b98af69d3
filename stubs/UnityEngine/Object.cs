// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform):
// not Unity, a plain replacement with the members the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        [NonSerialized] internal bool IsDestroyed;

        public virtual string name { get => _name; set => _name = value; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.IsDestroyed;
        public static bool operator ==(Object a, Object b) => (bool)a ? ReferenceEquals(a, b) : !(bool)b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Only the name is returned; Unity's ToString adds the type in brackets after it.
        /// </summary>
        public override string ToString() => name;

        /// <summary>Clones the whole hierarchy under parent; references inside it point at the copies.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            foreach (var pair in map)
                CopyFields(pair.Key, pair.Value, map);
            copy.transform.SetParent(parent);
            copy.SetActive(source.activeSelf);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            // Every copy keeps the source name exactly, while Unity adds a (Clone) suffix to the
            // name of the instantiated root.
            var copy = new GameObject(source.name) { ActiveSelf = false };
            map[source] = copy;
            foreach (var component in source.Components)
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(clone);
                map[component] = clone;
            }
            foreach (var child in source.transform.Children)
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform);
                childCopy.ActiveSelf = child.gameObject.activeSelf;
            }
            return copy;
        }

        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every instance field is copied, private ones included, unless it is
                    // NonSerialized or readonly; Unity copies only serialized fields. The copy is
                    // shallow, so a list or array field ends up shared by original and clone,
                    // whereas Unity gives the clone its own.
                    if (field.IsNotSerialized || field.IsInitOnly)
                        continue;
                    object value = field.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out var mapped))
                        value = mapped;
                    field.SetValue(to, value);
                }
            }
        }

        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj) => EngineLoop.QueueDestroy(obj);

        public static T FindObjectOfType<T>() where T : Object => EngineLoop.FindObjectsOfType<T>().FirstOrDefault();
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs; Unity also sends Awake and OnEnable to a new
        /// ScriptableObject.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> Components = new List<Component>();
        [NonSerialized] internal bool ActiveSelf = true;
        [NonSerialized] private Transform _transform;

        public GameObject(string name)
        {
            this.name = name;
            EngineLoop.Register(this);
            Attach(new Transform());
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => ActiveSelf;
        public bool activeInHierarchy => ActiveSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);

        internal void Attach(Component component)
        {
            if (component is Transform t)
            {
                if (_transform != null)
                {
                    t.CopyFrom(_transform);
                    Components.Remove(_transform);
                }
                _transform = t;
                Components.Insert(0, t);
            }
            else
            {
                Components.Add(component);
            }
            component.Owner = this;
        }

        public void SetActive(bool value)
        {
            if (ActiveSelf == value)
                return;
            bool was = activeInHierarchy;
            ActiveSelf = value;
            if (!was && activeInHierarchy)
                EngineLoop.Activate(this);
            else if (was && !activeInHierarchy)
                EngineLoop.Deactivate(this);
        }

        public T GetComponent<T>() => (T)(object)Components.FirstOrDefault(c => c is T);
        public Component GetComponent(Type type) => Components.FirstOrDefault(type.IsInstanceOfType);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (activeInHierarchy)
                EngineLoop.Awaken(component);
            return component;
        }

        public T GetComponentInParent<T>() => _transform.GetComponentInParent<T>();
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject Owner;
        [NonSerialized] internal bool Awoken, Enabled, Started;

        public GameObject gameObject => Owner;
        public Transform transform => Owner.transform;
        public override string name { get => Owner.name; set => Owner.name = value; }

        public T GetComponent<T>() => Owner.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Writing this is a plain field store that sends no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;
        [NonSerialized] private Transform _parent;
        [NonSerialized] internal readonly List<Transform> Children = new List<Transform>();

        public Transform parent => _parent;
        public int childCount => Children.Count;
        public Transform GetChild(int index) => Children[index];

        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        /// <summary>The parent's position plus the parent's scale times the local position; rotation is not applied.</summary>
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition);
            set
            {
                if (_parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 scale = _parent.lossyScale;
                Vector3 d = value - _parent.position;
                localPosition = new Vector3(Div(d.x, scale.x), Div(d.y, scale.y), Div(d.z, scale.z));
            }
        }

        private static float Div(float a, float b) => b == 0 ? 0 : a / b;

        /// <summary>Host side: moves this transform under parent, keeping its local values.</summary>
        public void SetParent(Transform parent)
        {
            // Unity's one-argument SetParent keeps the world position and changes the local values
            // instead.
            bool was = gameObject.activeInHierarchy;
            _parent?.Children.Remove(this);
            _parent = parent;
            parent?.Children.Add(this);
            if (!was && gameObject.activeInHierarchy)
                EngineLoop.Activate(gameObject);
            else if (was && !gameObject.activeInHierarchy)
                EngineLoop.Deactivate(gameObject);
        }

        internal void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            localEulerAngles = other.localEulerAngles;
            _parent = other._parent;
            if (_parent != null)
                _parent.Children[_parent.Children.IndexOf(other)] = this;
            Children.AddRange(other.Children);
            foreach (var child in Children)
                child._parent = this;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// A writable field here, while in Unity rect is read-only and computed by the engine.
        /// </summary>
        public Rect rect;
    }
}
