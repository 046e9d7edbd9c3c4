// Stand-in for the engine's UI: UnityEvent with run-time and editor-wired (persistent) listeners,
// Button, Image, Text and the graphic bases, and the EventSystem that lets taps through. State
// only: nothing is drawn.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase CloneWith(Func<object, object> map);
    }

    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] private readonly List<UnityAction> listeners = new List<UnityAction>();
        /// <summary>
        /// Listeners wired in the editor: a target object and a method, kept when the object is
        /// cloned (the target then points at the copy).
        /// </summary>
        [NonSerialized] internal List<KeyValuePair<Object, MethodInfo>> persistent = new List<KeyValuePair<Object, MethodInfo>>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
        }

        /// <summary>
        /// Removes the listeners added at run time; editor-wired ones stay, as in the engine.
        /// </summary>
        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            foreach (var call in persistent.ToArray())
            {
                if (call.Key != null)
                    call.Value.Invoke(call.Key, null);
            }
            foreach (UnityAction call in listeners.ToArray())
                call();
        }

        internal override UnityEventBase CloneWith(Func<object, object> map)
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType());
            foreach (var call in persistent)
                copy.persistent.Add(new KeyValuePair<Object, MethodInfo>((Object)map(call.Key), call.Value));
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    /// <summary>
    /// Routes taps to the UI; while it is disabled, taps do nothing.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        void OnEnable()
        {
            current = this;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : EventSystems.UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }
    }

    public class HorizontalLayoutGroup : MonoBehaviour
    {
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        [UnityEngine.SerializeField] private string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public float alpha
        {
            get { return color.a; }
            set { color.a = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
