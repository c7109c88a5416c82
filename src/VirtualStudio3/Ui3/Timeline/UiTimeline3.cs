using System.Collections.Generic;
using UnityEngine;
using VirtualStudio3.Base3;
using VirtualStudio3.Composition3;
using VirtualStudio3.Media3;
using VirtualStudio3.Project3;

namespace VirtualStudio3.Ui3.Timeline
{
    /// <summary>
    /// Shows a view per clip of the project, one row per clip type, and a view per transition.
    /// Views are copies of the inactive templates, placed in the templates' parent at
    /// _pixelsPerFrame per frame from its origin.
    /// </summary>
    public class UiTimeline3 : MonoBehaviour
    {
        private static UiTimeline3 _instance;

        /// <summary>
        /// Views of the clips that have a uid, by uid.
        /// </summary>
        public static readonly Dictionary<string, UiTimelineClip3> timelineClips = new Dictionary<string, UiTimelineClip3>();

        [SerializeField] private UiTimelineClip3 _clipTemplate;
        [SerializeField] private UiTransitionClip _transitionTemplate;
        [SerializeField] private float _pixelsPerFrame = 1f;
        [SerializeField] private float _rowHeight = 30f;

        private readonly List<GameObject> _clipViews = new List<GameObject>();
        private readonly List<GameObject> _transitionViews = new List<GameObject>();

        private void Awake()
        {
            _instance = this;
            _clipTemplate.gameObject.SetActive(false);
            _transitionTemplate.gameObject.SetActive(false);
            ApiEvents3.doRedrawTimeline.AddListener(Redraw);
            ApiEvents3.doUpdateTransitions.AddListener(RedrawTransitions);
            // Every selection change ends in an inspector update; the views follow the selection there.
            ApiEvents3.doUpdateInspector.AddListener(ApplyAll);
        }

        private void OnDestroy()
        {
            ApiEvents3.doRedrawTimeline.RemoveListener(Redraw);
            ApiEvents3.doUpdateTransitions.RemoveListener(RedrawTransitions);
            ApiEvents3.doUpdateInspector.RemoveListener(ApplyAll);
            timelineClips.Clear();
            _instance = null;
        }

        public static int GetFrameForPosition(Vector2 position)
        {
            float x = position.x - _instance._clipTemplate.transform.parent.position.x;
            return Mathf.Max(0, Mathf.RoundToInt(x / _instance._pixelsPerFrame));
        }

        /// <summary>
        /// A media pool row dropped inside the timeline becomes a clip at the frame under the pointer,
        /// of the row's type there if it takes media (Actor, Display, Overlay); other drops are ignored.
        /// </summary>
        public static void OnDropMedia(MediaPoolItem3 item, Vector2 position)
        {
            float y = _instance._clipTemplate.transform.parent.position.y - position.y;
            CompositionClipType3 type = (CompositionClipType3)(Mathf.RoundToInt(y / _instance._rowHeight) + 1);
            if (type >= CompositionClipType3.Actor && type <= CompositionClipType3.Overlay
                && RectTransformUtility.RectangleContainsScreenPoint((RectTransform)_instance.transform, position))
            {
                Api3.CreateClipFromMediaPoolItemAtFrame(type, item, GetFrameForPosition(position));
            }
        }

        public static void ClearAll()
        {
            _instance._clipViews.ClearAll();
            _instance._transitionViews.ClearAll();
            timelineClips.Clear();
        }

        public static void RemoveUiClip(string uid)
        {
            if (timelineClips.Remove(uid, out UiTimelineClip3 view))
            {
                _instance._clipViews.Remove(view.gameObject);
                Destroy(view.gameObject);
            }
        }

        /// <summary>
        /// Places a view in the row of its clip type, from startFrame over the given frames.
        /// </summary>
        internal static void Place(RectTransform view, CompositionClipType3 type, int startFrame, int frames)
        {
            view.localPosition = new Vector3(startFrame * _instance._pixelsPerFrame, -((int)type - 1) * _instance._rowHeight, 0);
            view.sizeDelta = new Vector2(frames * _instance._pixelsPerFrame, _instance._rowHeight);
        }

        private void Redraw()
        {
            _clipViews.ClearAll();
            timelineClips.Clear();
            foreach (List<CompositionClip3> clips in ProjectSystem3.currentProject.clips.Values)
            {
                foreach (CompositionClip3 clip in clips)
                {
                    UiTimelineClip3 view = Instantiate(_clipTemplate, _clipTemplate.transform.parent);
                    view.clip = clip;
                    view.gameObject.SetActive(true);
                    view.ApplyChanges();
                    _clipViews.Add(view.gameObject);
                    // The sample clips of Composition3.Test have no uid; they are shown but not listed.
                    if (clip.uid != null)
                    {
                        timelineClips[clip.uid] = view;
                    }
                }
            }
        }

        private void RedrawTransitions()
        {
            _transitionViews.ClearAll();
            foreach (KeyValuePair<CompositionClipType3, List<DveTransition3>> pair in TransitionsSystem3.transitions)
            {
                foreach (DveTransition3 transition in pair.Value)
                {
                    UiTransitionClip view = Instantiate(_transitionTemplate, _transitionTemplate.transform.parent);
                    view.gameObject.SetActive(true);
                    Place((RectTransform)view.transform, pair.Key, transition.startFrame, transition.endFrame - transition.startFrame);
                    _transitionViews.Add(view.gameObject);
                }
            }
        }

        private void ApplyAll()
        {
            foreach (GameObject view in _clipViews)
            {
                view.GetComponent<UiTimelineClip3>().ApplyChanges();
            }
        }
    }
}
