// Stand-in for UnityEngine.GameObject (written for Carbon's scripts; not Unity's code): components, tags, layers, the
// active state, lookups by name and tag, and the Awake/OnEnable/OnDisable messages as objects become live or not.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfRaw = true;
        internal bool isPrefab;
        internal bool keptOnLoad;
        readonly Transform ownTransform;

        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is accepted here, whereas Unity rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform();
            Attach(ownTransform);
            Driver.Register(this);
        }

        public Transform transform { get { return ownTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfRaw; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = ownTransform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfRaw) return false;
                return true;
            }
        }

        // In the scene: not destroyed and not part of a prefab.
        internal bool IsLive { get { return !destroyed && !ownTransform.root.gameObject.isPrefab; } }

        public void SetActive(bool value)
        {
            if (activeSelfRaw == value) return;
            activeSelfRaw = value;
            Activate();
        }

        /// <summary>
        /// An undefined tag simply compares false in this stub, whereas Unity logs an error for a
        /// tag that is not defined.
        /// </summary>
        public bool CompareTag(string other) { return tag == other; }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>
        /// RequireComponent and DisallowMultipleComponent are not honoured in this stub, unlike
        /// Unity, which adds the required components and refuses a disallowed duplicate.
        /// </summary>
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            if (c is MonoBehaviour) InitSerialized(c);
            Attach(c);
            Activate();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in ownTransform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(GetComponents<T>());
            foreach (Transform child in ownTransform.children) child.gameObject.CollectInChildren(list, includeInactive);
        }

        /// <summary>
        /// Components on inactive objects are found here too, whereas Unity's GetComponentInParent
        /// without includeInactive skips inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = ownTransform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        // Finds an active object by name, or by path ("Parent/Child") from a root.
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in Driver.LiveObjects())
            {
                if (go.name != parts[0]) continue;
                if (parts.Length == 1) return go;
                if (go.transform.parent != null) continue;
                Transform found = go.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws a
        /// UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Driver.LiveObjects())
                if (go.tag == tag) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in Driver.LiveObjects())
                if (go.tag == tag) list.Add(go);
            return list.ToArray();
        }

        // Sends a Unity message (such as "OnTriggerEnter2D") to every script on this object, as the engine does; to an
        // inactive object only when asked (the exits of a collider switched off).
        internal void Dispatch(string message, object arg = null, bool evenInactive = false)
        {
            if (!IsLive || !evenInactive && !activeInHierarchy) return;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !c.destroyed) Driver.Call(mb, message, arg);
        }

        // Brings every component of this hierarchy in line with its state: Awake once when first live and active,
        // OnEnable/OnDisable as it becomes enabled or not.
        internal void Activate()
        {
            bool live = IsLive && activeInHierarchy;
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed) continue;
                if (live && !c.awoken)
                {
                    c.awoken = true;
                    if (c is MonoBehaviour mb) Driver.Call(mb, "Awake", null);
                }
                bool on = live && c.awoken && (!(c is Behaviour b) || b.enabledRaw);
                if (on && !c.enabledCalled)
                {
                    c.enabledCalled = true;
                    if (c is MonoBehaviour mb) Driver.Call(mb, "OnEnable", null);
                }
                else if (!on && c.enabledCalled)
                {
                    c.enabledCalled = false;
                    if (c is MonoBehaviour mb) Driver.Call(mb, "OnDisable", null);
                    if (c is Collider2D collider) Physics2D.EndContacts(collider);
                }
                if (!live && c is MonoBehaviour owner) Driver.StopCoroutines(owner, null);
            }
            foreach (Transform child in ownTransform.children.ToArray()) child.gameObject.Activate();
        }
    }
}
