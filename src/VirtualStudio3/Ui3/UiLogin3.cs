using TMPro;
using UnityEngine;

namespace VirtualStudio3.Ui3
{
    /// <summary>
    /// Login panel; it shows the login text the config server sent. Signing in is a service that is
    /// not part of this code.
    /// </summary>
    public class UiLogin3 : MonoBehaviour
    {
        [SerializeField] private GameObject _viewport;
        [SerializeField] private TMP_Text _text;

        private void Awake()
        {
            _viewport.SetActive(false);
        }

        public void Open(string login)
        {
            _text.text = login;
            _viewport.SetActive(true);
        }
    }
}
