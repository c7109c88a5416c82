using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VirtualStudio3.Base3;
using VirtualStudio3.Composition3;
using VirtualStudio3.Timing3;

namespace VirtualStudio3.Ui3.Timeline
{
    /// <summary>
    /// The view of one clip on the timeline. A click selects the clip (Shift adds it).
    /// </summary>
    public class UiTimelineClip3 : MonoBehaviour
    {
        [SerializeField] private TMP_Text _textName;
        [SerializeField] private TMP_Text _textTime;
        [SerializeField] private Button _button;
        [SerializeField] private GameObject _selected;
        [SerializeField] private GameObject _locked;
        [SerializeField] private GameObject _inactive;

        [System.NonSerialized] public CompositionClip3 clip;

        private void Awake()
        {
            _button.onClick.AddListener(delegate { ClipSelection3.Select(clip); });
        }

        public void ApplyChanges()
        {
            name = clip.clipParams.name;
            _textName.text = clip.clipParams.name;
            _textTime.text = Helpers3.FormatTime(clip.clipParams.startFrame, TimeBase3.frameRate) + " / " + Helpers3.FormatTime(clip.clipParams.duration, TimeBase3.frameRate);
            _selected.SetActive(ClipSelection3.selection.Contains(clip));
            _locked.SetActive(clip.clipParams.isLocked);
            _inactive.SetActive(!clip.clipParams.isActive);
            UiTimeline3.Place((RectTransform)transform, clip.clipType, clip.clipParams.startFrame, clip.clipParams.duration);
        }
    }
}
