/*
 * Can only hide the maximised view, through the instance set in Awake; nothing here shows it or
 * sets its starting state.
 */
using UnityEngine;

namespace VirtualStudio3.Ui3.Overlays
{
    /// <summary>
    /// The output view shown maximised over the editor.
    /// </summary>
    public class UiMaximizeView3 : MonoBehaviour
    {
        private static UiMaximizeView3 _instance;

        [SerializeField] private GameObject _viewport;

        private void Awake()
        {
            _instance = this;
        }

        private void OnDestroy()
        {
            _instance = null;
        }

        public static void Close()
        {
            _instance._viewport.SetActive(false);
        }
    }
}
