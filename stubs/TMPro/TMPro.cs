// Stand-in for the TextMeshPro package (TMPro.TMP_Text, TextMeshProUGUI, TMP_InputField): text components hold their
// text and colour; the input field holds its text, raises its events and takes the EventSystem selection when focused.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public partial class TMP_Text : Graphic
    {
        [SerializeField] protected string m_text = "";

        public virtual string text { get => m_text; set => m_text = value ?? ""; }
    }

    public partial class TextMeshProUGUI : TMP_Text { }

    public partial class TMP_InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = "";
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public TMP_Text textComponent;

        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public bool isFocused { get; private set; }

        /// <summary>A changed text is shown in textComponent and raises onValueChanged.</summary>
        public string text
        {
            get => m_Text;
            set
            {
                if (m_Text == (value ?? "")) return;
                m_Text = value ?? "";
                if (textComponent != null) textComponent.text = m_Text;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        /// <summary>Focuses the field: it becomes the EventSystem's selected object.</summary>
        public void ActivateInputField()
        {
            isFocused = true;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        /// <summary>Ends editing: gives up the selection and raises onEndEdit with the text.</summary>
        public void DeactivateInputField()
        {
            if (!isFocused) return;
            isFocused = false;
            if (EventSystem.current.currentSelectedGameObject == gameObject) EventSystem.current.SetSelectedGameObject(null);
            m_OnEndEdit.Invoke(m_Text);
        }
    }
}
