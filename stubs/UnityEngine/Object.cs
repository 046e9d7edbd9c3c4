// Stand-in for the engine's object model: UnityEngine.Object with cloning (Instantiate), deferred
// destruction and destroyed objects comparing equal to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal readonly int instanceID = ++lastID;
        [NonSerialized] private string objectName = "";
        private static int lastID;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID()
        {
            return instanceID;
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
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

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return instanceID;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, t => { t.position = position; t.localRotation = rotation; });
        }

        /// <summary>
        /// Takes effect at the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
                PlayerLoop.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
                obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (T found in FindLive<T>())
            {
                if (!(found is Component c) || c.gameObject.activeInHierarchy)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Every object of type T in the scene (prefab assets left out), in creation order.
        /// </summary>
        internal static IEnumerable<T> FindLive<T>() where T : Object
        {
            foreach (GameObject go in PlayerLoop.Snapshot())
            {
                if (go is T t)
                    yield return t;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is T tc && !c.destroyed)
                        yield return tc;
                }
            }
        }
    }

    /// <summary>
    /// Instantiate: copies a whole GameObject hierarchy with every component, the way the engine's
    /// serializer does, pointing references inside the hierarchy at their copies.
    /// </summary>
    internal static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, Action<Transform> place)
        {
            GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            if (parent != null)
                copy.transform.SetParent(parent, false);
            else
                copy.transform.localPosition = source.transform.position;
            place?.Invoke(copy.transform);
            foreach (Object o in map.Values)
            {
                if (o is GameObject made)
                    made.isAsset = false;
            }
            PlayerLoop.RegisterTree(copy);
            copy.Activate(true);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, true);
            copy.activeSelfFlag = source.activeSelfFlag;
            copy.tag = source.tag;
            map[source] = copy;
            foreach (Component c in source.components)
            {
                Component made;
                if (c is Transform)
                {
                    if (c is RectTransform)
                        copy.ConvertToRect();
                    made = copy.transform;
                }
                else
                {
                    made = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(made, false);
                }
                map[c] = made;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Serialized(f))
                        f.SetValue(to, Map(f.GetValue(from), map));
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                return false;
            // Any public field is copied whatever its type, so a Dictionary or other type the
            // engine does not serialize carries over to the clone here, whereas the engine's clone
            // keeps what the field initializer gives.
            return f.DeclaringType.Assembly == engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value is Events.UnityEventBase e)
                return e.CloneWith(v => Map(v, map));
            if (value is Array array)
            {
                Array made = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    made.SetValue(Map(array.GetValue(i), map), i);
                return made;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var made = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    made.Add(Map(item, map));
                return made;
            }
            // Other values come back as the same reference, so a clone shares instances of plain
            // [Serializable] classes with its original, and arrays and Lists are copied only one
            // level deep; the engine serializes such values and gives the clone its own copies.
            return value;
        }
    }
}
