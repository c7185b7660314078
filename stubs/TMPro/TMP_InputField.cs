// Stand-in for TextMeshPro's input field (TMPro TMP_InputField): holds its text (character limit), focus (lost when disabled), onValueChanged/onEndEdit/onSubmit/onSelect/onDeselect.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable, ISubmitHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SelectionEvent : UnityEvent<string> { }

        public TMP_Text textComponent;
        public Graphic placeholder;
        public ContentType contentType;
        public LineType lineType;
        public int characterLimit;
        public bool readOnly;
        public bool richText = true;
        public int caretPosition;
        [SerializeField] protected string m_Text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();
        public SubmitEvent onSubmit = new SubmitEvent();
        public SelectionEvent onSelect = new SelectionEvent();
        public SelectionEvent onDeselect = new SelectionEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        [NonSerialized] bool m_Focused;

        public bool isFocused => m_Focused;
        public bool multiLine => lineType != LineType.SingleLine;
        public string text { get => m_Text ?? ""; set => SetText(value, true); }
        public void SetTextWithoutNotify(string input) => SetText(input, false);

        protected void SetText(string value, bool sendCallback)
        {
            value = (value ?? "").Replace("\0", "");
            if (lineType == LineType.SingleLine) value = value.Replace("\n", "").Replace("\t", "");
            // Characters are not checked against contentType here, whereas the TextMeshPro field
            // drops characters its content type does not allow, such as non-digits for
            // IntegerNumber.
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (value == text) return;
            m_Text = value;
            caretPosition = value.Length;
            if (textComponent != null) textComponent.text = contentType == ContentType.Password || contentType == ContentType.Pin ? new string('*', value.Length) : value;
            if (sendCallback) onValueChanged.Invoke(m_Text);
        }

        public void ActivateInputField()
        {
            // Focus and onSelect come at once here, whereas the TextMeshPro field only gains focus
            // on its next update.
            if (m_Focused || !IsActive() || !IsInteractable()) return;
            m_Focused = true;
            onSelect.Invoke(text);
        }
        public void DeactivateInputField(bool clearSelection = false)
        {
            if (!m_Focused) return;
            m_Focused = false;
            onEndEdit.Invoke(text);
            onDeselect.Invoke(text);
        }
        protected virtual void OnDisable() => DeactivateInputField(); // an input field gives up the keyboard when disabled
        public override void Select() { base.Select(); ActivateInputField(); }
        public override void OnSelect(BaseEventData eventData) => ActivateInputField();
        public override void OnDeselect(BaseEventData eventData) => DeactivateInputField();
        public virtual void OnSubmit(BaseEventData eventData) { if (!m_Focused) ActivateInputField(); else { onSubmit.Invoke(text); DeactivateInputField(); } }
    }
}
