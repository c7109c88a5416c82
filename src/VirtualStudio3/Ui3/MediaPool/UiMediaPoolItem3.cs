using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VirtualStudio3.Base3;
using VirtualStudio3.Media3;
using VirtualStudio3.Ui3.Timeline;
using VS4;

namespace VirtualStudio3.Ui3.MediaPool
{
    /// <summary>
    /// One media pool row: icon, name and selection checkmark. In live mode a row dragged onto a
    /// live media button assigns it; in the editor a click selects the item and a row dropped on
    /// the timeline makes a clip of it.
    /// </summary>
    public class UiMediaPoolItem3 : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerClickHandler
    {
        [SerializeField]
        private RawImage _icon;
        [SerializeField]
        private TMP_Text _label;
        [SerializeField]
        private GameObject _checkmark;

        public Button buttonDelete;
        public TMP_InputField inputLabel;

        private MediaPoolItem3 _item;

        public void Configure(MediaPoolItem3 item)
        {
            _item = item;
            _icon.texture = item.icon;
            _label.text = item.customName;
            _checkmark.SetActive(item.isSelected);
        }

        /// <summary>
        /// A drag only starts on objects with a drag handler; the drop is handled on its end.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (Api3.isLive)
            {
                UiLiveMediaControl4.OnDropMedia(_item, eventData.position);
            }
            else
            {
                UiTimeline3.OnDropMedia(_item, eventData.position);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Api3.isLive)
            {
                return;
            }

            if (Api3.selectedMediaPoolItem != null)
            {
                Api3.selectedMediaPoolItem.isSelected = false;
            }

            _item.isSelected = true;
            Api3.selectedMediaPoolItem = _item;
            UiMediaPool3.UpdateItems();
        }
    }
}
