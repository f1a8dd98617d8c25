// Unity stand-in (not Unity's code): the UI, Events and EventSystems parts the game uses: texts, images, buttons
// with their click events, and the event system's selection and pointer state.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (var call in calls.ToArray())
                call();
        }

        /// <summary>A copy whose calls point at the targets' copies, as Unity's persistent calls do in a clone.</summary>
        internal UnityEvent Copy(Func<object, object> remap)
        {
            var copy = new UnityEvent();
            foreach (var call in calls)
                copy.calls.Add(call.Target == null ? call
                    : (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), remap(call.Target), call.Method));
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Image : MonoBehaviour
    {
        public float fillAmount = 1;
        public Color color = Color.white;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();

        public void Select() => EventSystem.current.SetSelectedGameObject(gameObject);
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; internal set; }

        /// <summary>Host side: whether the pointer is over a UI element.</summary>
        public bool pointerOverUI;

        public GameObject currentSelectedGameObject { get; private set; }

        void OnEnable() => current = this;

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        public bool IsPointerOverGameObject() => pointerOverUI;
    }
}
