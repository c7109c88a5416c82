using UnityEngine;

namespace VirtualStudio3.Ui3.Inspector
{
    /// <summary>
    /// Shows or hides its viewport and tells the IInspectorPanel on the same object.
    /// </summary>
    public class UiInspectorPanel3 : MonoBehaviour
    {
        [SerializeField] private GameObject _viewport;

        private void Awake()
        {
            _viewport.SetActive(false);
        }

        public void Open(InspectorArgs args)
        {
            _viewport.SetActive(true);
            GetComponent<IInspectorPanel>()?.OnOpen(args);
        }

        public void Close()
        {
            _viewport.SetActive(false);
            GetComponent<IInspectorPanel>()?.OnClose();
        }
    }
}
