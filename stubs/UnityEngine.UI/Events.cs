// Stand-in for UnityEngine.Events (UnityEvent and its listener delegates) and
// UnityEngine.EventSystems (UIBehaviour and the EventTrigger the HUD's hold buttons use).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        /// <summary>
        /// Unity's UnityEvent also runs persistent listeners set in the Inspector; this one holds
        /// only listeners added at run time.
        /// </summary>
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    /// <summary>
    /// Unity's EventTriggerType also has drag, drop, scroll, selection, submit and cancel members.
    /// </summary>
    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

    public class BaseEventData { }
    public class PointerEventData : BaseEventData { public Vector2 position; }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable] public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        /// <summary>
        /// Unity runs these entries from the EventSystem's pointer events; in this stub only a call
        /// to Raise runs them.
        /// </summary>
        internal void Raise(EventTriggerType type, BaseEventData data)
        {
            foreach (Entry e in triggers.ToArray()) if (e.eventID == type) e.callback.Invoke(data);
        }
    }
}
