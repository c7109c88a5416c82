using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace VirtualStudio3.Ui3.Overlays
{
    /// <summary>
    /// Message dialog with a confirm button and, when a cancel action is given, a cancel button.
    /// Both buttons close the dialog before running their action, so the action may open it again.
    /// </summary>
    public class UiDialog3 : MonoBehaviour
    {
        private static UiDialog3 _instance;

        [SerializeField] private GameObject _viewport;
        [SerializeField] private TMP_Text _text;
        [SerializeField] private Button _buttonConfirm;
        [SerializeField] private TMP_Text _textConfirm;
        [SerializeField] private Button _buttonCancel;

        private UnityAction _onConfirm;
        private UnityAction _onCancel;

        private void Awake()
        {
            _instance = this;
            _viewport.SetActive(false);
            _buttonConfirm.onClick.AddListener(delegate { Close(_onConfirm); });
            _buttonCancel.onClick.AddListener(delegate { Close(_onCancel); });
        }

        private void OnDestroy()
        {
            _instance = null;
        }

        public static void Open(string text, string buttonLabel, UnityAction onConfirm = null, UnityAction onCancel = null)
        {
            _instance._text.text = text;
            _instance._textConfirm.text = buttonLabel;
            _instance._onConfirm = onConfirm;
            _instance._onCancel = onCancel;
            _instance._buttonCancel.gameObject.SetActive(onCancel != null);
            _instance._viewport.SetActive(true);
        }

        private void Close(UnityAction action)
        {
            _viewport.SetActive(false);
            action?.Invoke();
        }
    }
}
