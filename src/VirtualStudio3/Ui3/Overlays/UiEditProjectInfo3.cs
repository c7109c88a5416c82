/*
 * Open fills the fields from a ProjectInfo3 and shows the panel. Confirm writes the edited text
 * back into that same object, hides the panel and passes the object to the callback given to Open.
 * Cancel only hides the panel, so the info is left unchanged.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VirtualStudio3.Project3;

namespace VirtualStudio3.Ui3.Overlays
{
    /// <summary>
    /// Edits the name and info of a project. A template has no cancel: it must be saved as a
    /// project.
    /// </summary>
    public class UiEditProjectInfo3 : MonoBehaviour
    {
        private static UiEditProjectInfo3 _instance;

        [SerializeField] private GameObject _viewport;
        [SerializeField] private TMP_InputField _inputName;
        [SerializeField] private TMP_InputField _inputInfo;
        [SerializeField] private Button _buttonConfirm;
        [SerializeField] private Button _buttonCancel;

        /// <summary>
        /// Confirm uses this field and _onConfirm as the last Open left them, so Open must run
        /// first.
        /// </summary>
        private ProjectInfo3 _info;
        private UnityAction<ProjectInfo3> _onConfirm;

        private void Awake()
        {
            _instance = this;
            _buttonConfirm.onClick.AddListener(Confirm);
            _buttonCancel.onClick.AddListener(delegate { _viewport.SetActive(false); });
            _viewport.SetActive(false);
        }

        private void OnDestroy()
        {
            _instance = null;
        }

        public static void Open(ProjectInfo3 info, UnityAction<ProjectInfo3> onConfirm, bool isTemplate = false)
        {
            _instance._info = info;
            _instance._onConfirm = onConfirm;
            _instance._inputName.text = info.name;
            _instance._inputInfo.text = info.info;
            // When isTemplate is true the cancel button is hidden, and confirming is the only way
            // to close the panel.
            _instance._buttonCancel.gameObject.SetActive(!isTemplate);
            _instance._viewport.SetActive(true);
        }

        private void Confirm()
        {
            _info.name = _inputName.text;
            _info.info = _inputInfo.text;
            // The panel is hidden before the callback runs, so the callback can open it again.
            _viewport.SetActive(false);
            _onConfirm(_info);
        }
    }
}
