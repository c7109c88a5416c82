using UnityEngine;
using UnityEngine.UI;
using VirtualStudio3.Base3;

namespace VirtualStudio3.Ui3.Timeline
{
    /// <summary>
    /// The view of one transition on the timeline; a click marks it as the selected transition.
    /// </summary>
    public class UiTransitionClip : MonoBehaviour
    {
        public GameObject _checkmark;

        [SerializeField] private Button _button;

        private void Awake()
        {
            _checkmark.SetActive(false);
            _button.onClick.AddListener(delegate
            {
                ApiEvents3.OnTransitionSelect();
                _checkmark.SetActive(true);
            });
        }
    }
}
