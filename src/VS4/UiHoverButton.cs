/*
 * Shows its hover group only while the pointer is over this object, using the event system's enter
 * and exit callbacks; the group starts hidden.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace VS4
{
    public class UiHoverButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private GameObject hoverGroup;

        private void Awake()
        {
            hoverGroup.SetActive(false);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            hoverGroup.SetActive(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            hoverGroup.SetActive(false);
        }
    }
}
