// Stand-in for the engine's GameObject: a named, activatable holder of components in a transform
// hierarchy; activation sends Awake/OnEnable/OnDisable as the engine does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfFlag = true;
        /// <summary>
        /// A prefab asset: kept out of the scene, so it gets no messages and is not found.
        /// </summary>
        [NonSerialized] internal bool isAsset;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
            PlayerLoop.RegisterTree(this);
        }

        internal GameObject(string name, bool unregistered)
        {
            this.name = name;
            Attach(new Transform(), false);
        }

        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws when the tag set is not
        /// defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool CompareTag(string value)
        {
            // An undefined tag simply compares false here, whereas Unity logs an error for a tag
            // that is not defined.
            return tag == value;
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfFlag)
                    return false;
                Transform parent = transform.parentTransform;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// Whether the object belongs to the running scene rather than to a prefab asset.
        /// </summary>
        internal bool InScene
        {
            get
            {
                Transform t = transform;
                while (t.parentTransform != null)
                    t = t.parentTransform;
                return !t.gameObject.isAsset && !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfFlag)
                return;
            if (value)
            {
                activeSelfFlag = true;
                Activate(true);
            }
            else
            {
                if (activeInHierarchy)
                    Deactivate();
                activeSelfFlag = false;
            }
        }

        /// <summary>
        /// Awake (first time) and OnEnable for every script of the subtree that is now active.
        /// </summary>
        internal void Activate(bool recurse)
        {
            if (!activeInHierarchy || !InScene)
                return;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                    mb.Wake();
            }
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.Activate(true);
        }

        internal void Deactivate()
        {
            if (!activeSelfFlag)
                return;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                    mb.Sleep();
            }
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.Deactivate();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                ConvertToRect();
                return transform;
            }
            if (typeof(UI.Graphic).IsAssignableFrom(type) || typeof(UI.Selectable).IsAssignableFrom(type))
                ConvertToRect();
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c, true);
            return c;
        }

        internal void Attach(Component c, bool wake)
        {
            c.owner = this;
            components.Add(c);
            if (wake && c is MonoBehaviour mb && activeInHierarchy && InScene)
                mb.Wake();
        }

        /// <summary>
        /// Swaps the plain Transform for a RectTransform, as adding a UI component does.
        /// </summary>
        internal void ConvertToRect()
        {
            if (transform is RectTransform)
                return;
            Transform old = transform;
            var rect = new RectTransform();
            rect.CopyPlacement(old);
            rect.owner = this;
            components[0] = rect;
            if (old.parentTransform != null)
                old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rect;
            foreach (Transform child in rect.children)
                child.parentTransform = rect;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                    return t;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            return components.FindAll(c => c is T && !c.destroyed).ConvertAll(c => (T)(object)c).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                    list.Add(t);
            }
            foreach (Transform child in transform.children)
                child.gameObject.Collect(list, includeInactive);
        }

        /// <summary>
        /// The first active object of the scene with this name.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in PlayerLoop.Snapshot())
            {
                // Only an exact name matches here, whereas Unity also reads a name containing '/'
                // as a path through the hierarchy.
                if (go.name == name && go.activeInHierarchy)
                    return go;
            }
            return null;
        }

        internal override void DestroyNow()
        {
            if (destroyed)
                return;
            if (activeInHierarchy && InScene)
                Deactivate();
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.DestroyNow();
            foreach (Component c in components.ToArray())
            {
                if (c is Transform)
                    c.destroyed = true;
                else
                    c.DestroyNow();
            }
            Transform parent = transform.parentTransform;
            if (parent != null)
                parent.children.Remove(transform);
            destroyed = true;
            PlayerLoop.objects.Remove(this);
        }
    }
}
