// Stand-in for UnityEngine.EventSystems (uGUI): UIBehaviour, EventSystem (current, selection), event data and the handler interfaces.
using System;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Imitates the uGUI selection flow: deselect handlers run on the old object, the new one is
    /// stored, then select handlers run on it, with no raycasting or input module behind any of it.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
        public bool IsDestroyed() => this == null;
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;
        GameObject m_Selected;

        public static EventSystem current
        {
            get
            {
                if (s_Current != null && s_Current.isActiveAndEnabled) return s_Current;
                var all = FindObjectsOfType<EventSystem>();
                for (int i = all.Length - 1; i >= 0; i--) if (all[i] != null && all[i].enabled) return all[i];
                return null;
            }
            set => s_Current = value;
        }

        public GameObject firstSelectedGameObject;
        public bool sendNavigationEvents = true;
        public int pixelDragThreshold = 10;
        public bool alreadySelecting { get; private set; }
        public GameObject currentSelectedGameObject => m_Selected != null ? m_Selected : null;

        /// <summary>
        /// Always false here, whereas Unity asks the current input module whether the pointer is
        /// over a UI object.
        /// </summary>
        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, null);
        /// <summary>
        /// A nested call returns silently here, where Unity logs an error first. Handlers run on
        /// every matching component, enabled or not, and their exceptions propagate, while Unity
        /// skips inactive behaviours and logs exceptions.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (alreadySelecting) return;
            GameObject prev = currentSelectedGameObject;
            if (prev == selected) return;
            alreadySelecting = true;
            try
            {
                var data = pointer ?? new BaseEventData(this);
                if (prev != null) foreach (var h in prev.transform.GetComponents<IDeselectHandler>()) h.OnDeselect(data);
                m_Selected = selected;
                if (selected != null) foreach (var h in selected.transform.GetComponents<ISelectHandler>()) h.OnSelect(data);
            }
            finally { alreadySelecting = false; }
        }
    }

    public abstract class AbstractEventData
    {
        protected bool m_Used;
        public virtual void Reset() => m_Used = false;
        public virtual void Use() => m_Used = true;
        public virtual bool used => m_Used;
    }

    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
        public EventSystem eventSystem { get; }
        public GameObject selectedObject { get => eventSystem != null ? eventSystem.currentSelectedGameObject : null; set => eventSystem?.SetSelectedGameObject(value, this); }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public GameObject pointerEnter;
        public GameObject pointerPress { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public int clickCount { get; set; }
        public float clickTime { get; set; }
        public int pointerId { get; set; }
        public bool eligibleForClick { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
}
