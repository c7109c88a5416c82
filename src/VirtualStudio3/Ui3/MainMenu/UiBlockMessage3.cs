/*
 * Awake stores this object as the one static instance, so Open and Close can show or hide the
 * message from anywhere without a reference to it.
 */
using TMPro;
using UnityEngine;

namespace VirtualStudio3.Ui3.MainMenu
{
    /// <summary>
    /// A message over the whole window that blocks input until it is closed.
    /// </summary>
    public class UiBlockMessage3 : MonoBehaviour
    {
        private static UiBlockMessage3 _instance;

        [SerializeField]
        private GameObject _viewport;
        [SerializeField]
        private TMP_Text _text;

        private void Awake()
        {
            _instance = this;
            // The message starts hidden, and only Open shows it.
            _viewport.SetActive(false);
        }

        private void OnDestroy()
        {
            // Open and Close use the stored instance, so they need an instance that is still
            // alive.
            _instance = null;
        }

        public static void Open(string text)
        {
            _instance._text.text = text;
            _instance._viewport.SetActive(true);
        }

        public static void Close()
        {
            _instance._viewport.SetActive(false);
        }
    }
}
