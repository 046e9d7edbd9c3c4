// Stand-in for the engine's Component, Behaviour and MonoBehaviour: scripts get their messages
// (Awake, OnEnable, Start, Update, OnDisable, OnDestroy, ...) by name, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public bool CompareTag(string value)
        {
            return owner.CompareTag(value);
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }

        internal override void DestroyNow()
        {
            if (destroyed)
                return;
            // Destroying a Transform here destroys its whole GameObject, whereas Unity refuses to
            // destroy a Transform and logs an error.
            if (this is Transform && !owner.destroyed)
            {
                owner.DestroyNow();
                return;
            }
            if (this is MonoBehaviour mb)
                mb.Kill();
            owner.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (value == m_Enabled)
                    return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && mb.awake && gameObject.activeInHierarchy)
                    mb.Send(value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled
        {
            get { return !destroyed && m_Enabled && gameObject.activeInHierarchy; }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        [NonSerialized] internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        [NonSerialized] internal object waitingOn;
        [NonSerialized] internal float resumeAt;
        [NonSerialized] internal int steppedFrame = -1;
        [NonSerialized] internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awake;
        [NonSerialized] internal bool started;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        [NonSerialized] internal readonly List<InvokeCall> invokes = new List<InvokeCall>();

        internal sealed class InvokeCall
        {
            internal string method;
            internal float time;
            internal float repeat = -1f;
        }

        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

        /// <summary>
        /// Finds a message method by name on the script's class or its bases, private ones too.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            if (messages.TryGetValue(key, out MethodInfo found))
                return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
                }
            }
            messages[key] = found;
            return found;
        }

        /// <summary>
        /// Calls a message if the script has it. An exception is logged, as the engine does, and the
        /// frame goes on.
        /// </summary>
        internal object Send(string message, params object[] args)
        {
            MethodInfo m = FindMethod(GetType(), message);
            if (m == null)
                return null;
            try
            {
                return m.Invoke(this, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                PlayerLoop.LogException(e.InnerException);
                return null;
            }
        }

        internal void Wake()
        {
            if (!awake)
            {
                awake = true;
                Send("Awake");
            }
            if (enabled && !destroyed && gameObject.activeInHierarchy)
                Send("OnEnable");
        }

        internal void Sleep()
        {
            if (awake && enabled)
                Send("OnDisable");
            StopAllCoroutines();
        }

        internal void Kill()
        {
            if (awake)
            {
                if (enabled && gameObject.activeInHierarchy && !gameObject.destroyed)
                    Send("OnDisable");
                Send("OnDestroy");
            }
            StopAllCoroutines();
            invokes.Clear();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine();
            c.stack.Push(routine);
            coroutines.Add(c);
            PlayerLoop.Step(c);
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            // A name with no matching method leaves m null, so this throws a
            // NullReferenceException, whereas Unity logs that the coroutine couldn't be started.
            MethodInfo m = FindMethod(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines)
                c.done = true;
            coroutines.Clear();
        }

        public void Invoke(string methodName, float time)
        {
            invokes.Add(new InvokeCall { method = methodName, time = Time.time + time });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add(new InvokeCall { method = methodName, time = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke(string methodName)
        {
            invokes.RemoveAll(i => i.method == methodName);
        }

        public void CancelInvoke()
        {
            invokes.Clear();
        }
    }
}
