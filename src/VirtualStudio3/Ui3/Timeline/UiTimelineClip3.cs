using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VirtualStudio3.Base3;
using VirtualStudio3.Composition3;
using VirtualStudio3.Timing3;

namespace VirtualStudio3.Ui3.Timeline
{
    /// <summary>
    /// The view of one clip on the timeline. A click selects the clip (Shift adds it); dragging it
    /// moves the selected clips, dragging its start or end edge (UiTimelineClipEdge3) trims them.
    /// </summary>
    public class UiTimelineClip3 : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] private TMP_Text _textName;
        [SerializeField] private TMP_Text _textTime;
        [SerializeField] private Button _button;
        [SerializeField] private GameObject _selected;
        [SerializeField] private GameObject _locked;
        [SerializeField] private GameObject _inactive;
        [SerializeField] private Transform _start;
        [SerializeField] private Transform _end;

        [System.NonSerialized] public CompositionClip3 clip;

        private int _dragFrame;

        private void Awake()
        {
            _button.onClick.AddListener(delegate { ClipSelection3.Select(clip); });
        }

        public void ApplyChanges()
        {
            name = clip.clipParams.name;
            _start.name = name + " Start";
            _end.name = name + " End";
            _textName.text = clip.clipParams.name;
            _textTime.text = Helpers3.FormatTime(clip.clipParams.startFrame, TimeBase3.frameRate) + " / " + Helpers3.FormatTime(clip.clipParams.duration, TimeBase3.frameRate);
            _selected.SetActive(ClipSelection3.selection.Contains(clip));
            _locked.SetActive(clip.clipParams.isLocked);
            _inactive.SetActive(!clip.clipParams.isActive);
            UiTimeline3.Place((RectTransform)transform, clip.clipType, clip.clipParams.startFrame, clip.clipParams.duration);
            _end.localPosition = new Vector3(((RectTransform)transform).sizeDelta.x, 0, 0);
        }

        /// <summary>
        /// A drag on a clip that isn't selected selects it first, as a press would.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!ClipSelection3.selection.Contains(clip))
            {
                ClipSelection3.Select(clip);
            }
            _dragFrame = Api3.GetFrameForPosition(eventData.position);
        }

        public void OnDrag(PointerEventData eventData)
        {
            Drag(eventData, Api3.SelectedClips_DragMoveClip);
        }

        /// <summary>
        /// Hands on the frames the pointer went since the last drag step.
        /// </summary>
        internal void Drag(PointerEventData eventData, System.Action<int> move)
        {
            int frame = Api3.GetFrameForPosition(eventData.position);
            move(frame - _dragFrame);
            _dragFrame = frame;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            Api3.OnEndDragClips();
        }
    }
}
