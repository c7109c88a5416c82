using UnityEngine;
using UnityEngine.EventSystems;
using VirtualStudio3.Base3;

namespace VirtualStudio3.Ui3.Timeline
{
    /// <summary>
    /// The start or end edge of a clip view: dragging it trims the selected clips at that end.
    /// </summary>
    public class UiTimelineClipEdge3 : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] private UiTimelineClip3 _view;
        [SerializeField] private bool _isEnd;

        public void OnBeginDrag(PointerEventData eventData)
        {
            _view.OnBeginDrag(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            _view.Drag(eventData, _isEnd ? Api3.SelectedClips_DragMoveEnd : Api3.SelectedClips_DragMoveStart);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _view.OnEndDrag(eventData);
        }
    }
}
