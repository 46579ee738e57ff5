// Stand-in for the game engine's API (UnityEngine): Object (Instantiate, Destroy), GameObject,
// Component, Behaviour and MonoBehaviour (messages found by reflection, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public HideFlags hideFlags { get; set; }

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value ?? ""; }
        }

        internal virtual bool Alive
        {
            get { return !destroyed; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || !o.Alive;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        // Copies the whole hierarchy of the GameObject (of the component); references inside it
        // point at the copies.
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Unity can also instantiate other objects, such as materials; this stub throws
                // for anything but a GameObject or a Component.
                throw new ArgumentException("Instantiate needs a GameObject or a Component");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from)
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            copy.transform.localPosition = source.transform.position;
            copy.transform.localRotation = source.transform.rotation;
            return (T)map[original];
        }

        private static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            if (source.transform is RectTransform)
            {
                copy.AddComponent<RectTransform>();
            }
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.ToArray())
            {
                if (!(c is Transform))
                {
                    map[c] = copy.AddComponent(c.GetType());
                }
            }
            for (int i = 0; i < source.transform.childCount; i++)
            {
                CopyHierarchy(source.transform.GetChild(i).gameObject, copy.transform, map);
            }
            return copy;
        }

        // Every field below Component is copied, except [NonSerialized] bookkeeping.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Unity copies only serialized fields, so in a Unity copy a private field
                    // without SerializeField keeps its default. This stub copies every field
                    // except readonly and NonSerialized ones, and clones any ICloneable value.
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    object value = f.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                    {
                        value = mapped;
                    }
                    else if (value is ICloneable cloneable && !(value is string))
                    {
                        value = cloneable.Clone();
                    }
                    f.SetValue(to, value);
                }
            }
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null))
            {
                Host.PendingDestroy.Add(obj);
            }
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }
    }

    public sealed class GameObject : Object
    {
        [ThreadStatic]
        internal static GameObject Constructing;

        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        private bool active = true;

        /// <summary>
        /// This stub accepts any string, unlike Unity, which throws when the tag is not defined in
        /// the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public GameObject(string name)
        {
            this.name = name;
            AddComponent(typeof(Transform));
            Host.AddToScene(this);
        }

        public Transform transform
        {
            get { return components.Count > 0 ? components[0] as Transform : null; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
            internal set { active = value; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return active && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            // Unity also sends OnEnable or OnDisable to the object's behaviours; this stub only
            // sets the flag.
            active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) && transform != null)
            {
                return transform;
            }
            bool wantsRect = type == typeof(RectTransform) || typeof(UI.Graphic).IsAssignableFrom(type) || typeof(UI.Selectable).IsAssignableFrom(type);
            if (wantsRect && !(transform is RectTransform))
            {
                Transform old = transform;
                RectTransform rect = (RectTransform)Create(typeof(RectTransform));
                rect.TakeOver(old);
                components[0] = rect;
                old.destroyed = true;
            }
            if (type == typeof(RectTransform))
            {
                return transform;
            }
            Component c = Create(type);
            components.Add(c);
            Host.Register(c);
            return c;
        }

        private Component Create(Type type)
        {
            GameObject previous = Constructing;
            Constructing = this;
            try
            {
                Component c = (Component)Activator.CreateInstance(type, true);
                c.go = this;
                return c;
            }
            finally
            {
                Constructing = previous;
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        // The object itself always, then the children whose activeSelf is true, depth first.
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in transform.children)
            {
                if (child.gameObject.activeSelf)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            // Unity treats a slash in the name as a path through the hierarchy; here the whole
            // string must equal one object's name.
            foreach (GameObject go in Host.Scene)
            {
                if (go.name == name && go.Alive && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Host.Scene)
            {
                if (go.tag == tag && go.Alive && go.activeInHierarchy)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }

        // The object, its components and its children go; it leaves its parent and the scene.
        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            Transform t = transform;
            if (t.parent != null)
            {
                t.parent.children.Remove(t);
                t.parentTransform = null;
            }
            foreach (Transform child in t.children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component c in components)
            {
                c.destroyed = true;
            }
            destroyed = true;
            Host.RemoveFromScene(this);
        }
    }

    public class Component : Object
    {
        [NonSerialized]
        internal GameObject go;

        protected Component()
        {
            go = GameObject.Constructing;
        }

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go?.transform; }
        }

        public override string name
        {
            get { return go != null ? go.name : base.name; }
            set
            {
                if (go != null)
                {
                    go.name = value;
                }
            }
        }

        internal override bool Alive
        {
            get { return !destroyed && go != null && !go.destroyed; }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return go.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>();
        }

        internal override void DestroyNow()
        {
            if (this is Transform)
            {
                return;
            }
            destroyed = true;
            go?.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Unity sends OnEnable or OnDisable when this changes; in this stub it is a plain
        /// property.
        /// </summary>
        public bool enabled { get; set; } = true;

    }

    public class Coroutine
    {
        internal IEnumerator Routine;
        internal MonoBehaviour Owner;
        internal object Wait;
        internal int Frame;
        internal bool Done;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized]
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Unity refuses to start a coroutine on an inactive object and logs an error; this
            // stub starts it whatever the object's state.
            Coroutine c = new Coroutine { Routine = routine, Owner = this };
            Host.Coroutines.Add(c);
            Host.Step(c);
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Host.Coroutines)
            {
                if (c.Owner == this && c.Routine == routine)
                {
                    c.Done = true;
                }
            }
        }
    }
}
