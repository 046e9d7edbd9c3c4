// The engine's player, not an engine API: what the phone and its operating system do around the
// game — run frames, press a key, tap a button, deliver the physics' trigger contacts, pause,
// resume and quit, switch the network — and a fresh start for tests.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityHost
{
    public static class Host
    {
        public const float FrameTime = 1f / 30f;

        /// <summary>
        /// Exceptions the game's scripts threw; the player logs them and goes on, like the engine.
        /// </summary>
        public static IReadOnlyList<Exception> Errors
        {
            get { return PlayerLoop.errors; }
        }

        public static void Frame(float seconds = FrameTime)
        {
            PlayerLoop.RunFrame(seconds);
        }

        /// <summary>
        /// Runs frames of FrameTime until the given time has passed.
        /// </summary>
        public static void Run(float seconds)
        {
            for (float t = 0f; t < seconds - 0.0001f; t += FrameTime)
                Frame(Math.Min(FrameTime, seconds - t));
        }

        /// <summary>
        /// The key reads as pressed during the next frame.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            Input.down.Add(key);
        }

        /// <summary>
        /// A touch on the button: it clicks only when it is enabled, interactable, active in the
        /// hierarchy and the event system lets taps through.
        /// </summary>
        public static bool Tap(Button button)
        {
            if (button == null || !button.isActiveAndEnabled || !button.interactable)
                return false;
            if (EventSystem.current != null && !EventSystem.current.isActiveAndEnabled)
                return false;
            button.onClick.Invoke();
            return true;
        }

        /// <summary>
        /// The editor's wiring of a listener into an event: it is kept when the object is cloned.
        /// The call's target must be an engine object.
        /// </summary>
        public static void Wire(UnityEvent unityEvent, UnityAction call)
        {
            unityEvent.persistent.Add(new KeyValuePair<UnityEngine.Object, MethodInfo>((UnityEngine.Object)call.Target, call.Method));
        }

        /// <summary>
        /// A prefab asset: an object kept out of the scene, to be cloned with Instantiate.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.isAsset = true;
            return go;
        }

        /// <summary>
        /// The physics reports that two colliders touched: both objects' scripts get
        /// OnTriggerEnter with the other's collider.
        /// </summary>
        public static void Trigger(GameObject a, GameObject b)
        {
            Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
            foreach (MonoBehaviour mb in a.GetComponents<MonoBehaviour>())
                mb.Send("OnTriggerEnter", cb);
            foreach (MonoBehaviour mb in b.GetComponents<MonoBehaviour>())
                mb.Send("OnTriggerEnter", ca);
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in UnityEngine.Object.FindLive<MonoBehaviour>())
            {
                if (mb.gameObject.activeInHierarchy)
                    mb.Send("OnApplicationPause", paused);
            }
        }

        /// <summary>
        /// Whether the game has quit (the back key on the start screen, or Quit).
        /// </summary>
        public static bool HasQuit { get; private set; }

        public static void Quit()
        {
            HasQuit = true;
            foreach (MonoBehaviour mb in UnityEngine.Object.FindLive<MonoBehaviour>())
            {
                if (mb.gameObject.activeInHierarchy)
                    mb.Send("OnApplicationQuit");
            }
            PlayerPrefs.Save();
        }

        public static void SetReachability(NetworkReachability reachability)
        {
            Application.internetReachability = reachability;
        }

        /// <summary>
        /// Drops the whole scene and restarts time, as a fresh start of the player.
        /// </summary>
        public static void Reset()
        {
            PlayerLoop.Clear();
            DG.Tweening.TweenManager.Clear();
            HasQuit = false;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }
}
