// Stand-in for uGUI's InputField (UnityEngine.UI): holds its text (character limit), focus, onValueChanged/onEndEdit/onSubmit.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, ISubmitHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class EndEditEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        public Text textComponent;
        public Graphic placeholder;
        public ContentType contentType;
        public LineType lineType;
        public int characterLimit;
        public bool readOnly;
        public int caretPosition;
        [SerializeField] protected string m_Text = "";
        [SerializeField] SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] EndEditEvent m_OnEndEdit = new EndEditEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [NonSerialized] bool m_Focused;

        public SubmitEvent onSubmit { get => m_OnSubmit ??= new SubmitEvent(); set => m_OnSubmit = value; }
        public EndEditEvent onEndEdit { get => m_OnEndEdit ??= new EndEditEvent(); set => m_OnEndEdit = value; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged ??= new OnChangeEvent(); set => m_OnValueChanged = value; }
        public bool isFocused => m_Focused;
        public bool multiLine => lineType != LineType.SingleLine;
        public string text { get => m_Text ?? ""; set => SetText(value, true); }
        public void SetTextWithoutNotify(string input) => SetText(input, false);

        protected void SetText(string value, bool sendCallback)
        {
            value = (value ?? "").Replace("\0", "");
            if (lineType == LineType.SingleLine) value = value.Replace("\n", "").Replace("\t", "");
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (value == text) return;
            m_Text = value;
            caretPosition = value.Length;
            // The content type only decides the asterisk masking here; Unity also filters
            // characters for types such as IntegerNumber or EmailAddress, so text like "a1" set on
            // an integer field stays "a1" in this stub.
            if (textComponent != null) textComponent.text = contentType == ContentType.Password || contentType == ContentType.Pin ? new string('*', value.Length) : value;
            if (sendCallback) onValueChanged.Invoke(m_Text);
        }

        /// <summary>
        /// Focuses at once in this stub; Unity's only schedules activation for the field's next
        /// update.
        /// </summary>
        public void ActivateInputField() { if (IsActive() && IsInteractable()) m_Focused = true; }
        public void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
            onEndEdit.Invoke(text);
        }
        protected virtual void OnDisable() => DeactivateInputField(); // an input field gives up the keyboard when disabled
        public override void Select() { base.Select(); ActivateInputField(); }
        public override void OnSelect(BaseEventData eventData) => ActivateInputField();
        public override void OnDeselect(BaseEventData eventData) => DeactivateInputField();
        public virtual void OnSubmit(BaseEventData eventData) { if (!m_Focused) ActivateInputField(); else { onSubmit.Invoke(text); DeactivateInputField(); } }
    }
}
