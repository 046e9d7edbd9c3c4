// Stand-in for the engine's player loop: the scene's objects and what one frame does (the start's
// OnApplicationPause(false) and Start,
// Update, Invoke, coroutines, the other stand-ins' frame work, then the deferred destroys).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<GameObject> known = new HashSet<GameObject>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        internal static readonly List<Exception> errors = new List<Exception>();

        /// <summary>
        /// Other stand-ins' work for each frame, after every Update and coroutine step.
        /// </summary>
        internal static event Action Frame;

        internal static void RegisterTree(GameObject go)
        {
            if (known.Add(go))
                objects.Add(go);
            foreach (Transform child in go.transform.children)
                RegisterTree(child.gameObject);
        }

        /// <summary>
        /// The scene's objects (prefab assets left out), in creation order.
        /// </summary>
        internal static List<GameObject> Snapshot()
        {
            objects.RemoveAll(o => o.destroyed && known.Remove(o));
            return objects.FindAll(o => o.InScene);
        }

        internal static void LogException(Exception e)
        {
            errors.Add(e);
            Console.Error.WriteLine(e);
        }

        static List<MonoBehaviour> Scripts()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in Snapshot())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour mb)
                        list.Add(mb);
                }
            }
            return list;
        }

        internal static void RunFrame(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += seconds;
            Time.frameCount++;

            List<MonoBehaviour> scripts = Scripts();
            foreach (MonoBehaviour mb in scripts)
            {
                if (!mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    mb.Send("OnApplicationPause", false);
                    mb.Send("Start");
                }
            }
            // From here, scripts get only OnApplicationPause(false) and Start, Update, and the
            // methods they invoke; the engine also calls FixedUpdate and sends LateUpdate after
            // every script's Update.
            foreach (MonoBehaviour mb in scripts)
            {
                if (mb.started && mb.isActiveAndEnabled)
                    mb.Send("Update");
            }
            foreach (MonoBehaviour mb in scripts)
            {
                foreach (MonoBehaviour.InvokeCall call in mb.invokes.ToArray())
                {
                    if (mb.destroyed || Time.time < call.time || !mb.invokes.Contains(call))
                        continue;
                    if (call.repeat > 0f)
                        call.time += call.repeat;
                    else
                        mb.invokes.Remove(call);
                    mb.Send(call.method);
                }
                foreach (Coroutine c in mb.coroutines.ToArray())
                {
                    if (!c.done && Ready(c))
                        Step(c);
                }
                mb.coroutines.RemoveAll(c => c.done);
            }
            Frame?.Invoke();
            foreach (var pending in pendingDestroys.ToArray())
            {
                if (Time.time >= pending.Value)
                {
                    pendingDestroys.Remove(pending);
                    if (pending.Key)
                        pending.Key.DestroyNow();
                }
            }
            Input.down.Clear();
        }

        static bool Ready(Coroutine c)
        {
            if (c.steppedFrame == Time.frameCount)
                return false;
            switch (c.waitingOn)
            {
                case WaitForSeconds _:
                    return Time.time >= c.resumeAt;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                case AsyncOperation operation:
                    return operation.isDone;
                case Coroutine inner:
                    return inner.done;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Runs a coroutine up to its next yield; a yielded IEnumerator runs nested at once.
        /// </summary>
        internal static void Step(Coroutine c)
        {
            c.steppedFrame = Time.frameCount;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    c.done = true;
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                        c.done = true;
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingOn = yielded;
                if (yielded is WaitForSeconds wait)
                    c.resumeAt = Time.time + wait.seconds;
                return;
            }
        }

        /// <summary>
        /// Drops every object at once, with no messages, and restarts time: a fresh player.
        /// </summary>
        internal static void Clear()
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components)
                    c.destroyed = true;
                go.destroyed = true;
            }
            objects.Clear();
            known.Clear();
            pendingDestroys.Clear();
            errors.Clear();
            Input.down.Clear();
            Time.time = 0f;
            Time.unscaledTime = 0f;
            Time.timeScale = 1f;
        }
    }
}
