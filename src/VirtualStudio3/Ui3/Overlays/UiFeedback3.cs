/*
 * Shows a panel that starts hidden. The static Open shows it through the instance set in Awake,
 * and its close button hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VirtualStudio3.Ui3.Overlays
{
    public class UiFeedback3 : MonoBehaviour
    {
        private static UiFeedback3 _instance;

        [SerializeField] private GameObject _viewport;
        [SerializeField] private Button _buttonClose;

        private void Awake()
        {
            _instance = this;
            _buttonClose.onClick.AddListener(delegate { _viewport.SetActive(false); });
            _viewport.SetActive(false);
        }

        private void OnDestroy()
        {
            _instance = null;
        }

        public static void Open()
        {
            _instance._viewport.SetActive(true);
        }
    }
}
