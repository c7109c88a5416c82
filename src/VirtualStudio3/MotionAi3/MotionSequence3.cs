using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VirtualStudio3.Base3;
using VirtualStudio3.Composition3;
using VirtualStudio3.Project3;
using VirtualStudio3.Timing3;

namespace VirtualStudio3.MotionAi3
{
    /// <summary>
    /// Editor playback: each view marker starts a part of the camera motion that lasts until the
    /// next marker, and on every frame the main camera takes the pose of the part under the
    /// playhead.
    /// </summary>
    public class MotionSequence3 : MonoBehaviour
    {
        private readonly List<MotionSequencePart3> _parts = new List<MotionSequencePart3>();

        private void Awake()
        {
            ApiEvents3.doUpdateMotionSequence.AddListener(UpdateSequence);
            ApiEvents3.onFrameChanged.AddListener(ShowFrame);
        }

        private void OnDestroy()
        {
            ApiEvents3.doUpdateMotionSequence.RemoveListener(UpdateSequence);
            ApiEvents3.onFrameChanged.RemoveListener(ShowFrame);
        }

        private void UpdateSequence()
        {
            _parts.Clear();
            // Inactive markers take no part, as in the transitions. The sample markers of
            // Composition3.Test carry no motion settings and are skipped.
            List<CompositionClip3> markers = ProjectSystem3.currentProject.clips[CompositionClipType3.Marker]
                .Where(m => m.clipParams.isActive && m.motionAiParams != null).OrderBy(m => m.clipParams.startFrame).ToList();
            for (int i = 0; i < markers.Count; i++)
            {
                int start = markers[i].clipParams.startFrame;
                int end = i + 1 < markers.Count ? markers[i + 1].clipParams.startFrame
                    : ProjectSystem3.currentProject.projectSettings.projectDurationFrames;
                _parts.Add(new MotionSequencePart3 { markerStart = markers[i], startFrame = start, durationFrames = end - start });
            }

            // An edit shows at once on the frame under the playhead.
            ShowFrame(TimeBase3.currentFrame);
        }

        private void ShowFrame(int frame)
        {
            // Before the first marker (and at the project end) the camera stays where it is.
            MotionSequencePart3 part = _parts.Find(p => frame >= p.startFrame && frame < p.startFrame + p.durationFrames);
            if (part == null)
            {
                return;
            }

            MotionRigSettingGroup3 group = MotionAiVariations3.ComputeRigGroup(MotionAiSystem3.ComputeRigSetting(part.markerStart.motionAiParams), part);
            var rig = new MotionRigSetting3();
            rig.Lerp(group.start, group.end, MotionAiBase3.motionCurves[Curve(part)].Evaluate((frame - part.startFrame) / (float)part.durationFrames));
            MotionFrame3 motionFrame = MotionAiVariations3.ShakeMotionFrame(MotionAiHelper3.ConvertRigToMotionFrame(rig), frame, part);

            // The field of view is left alone: MotionAiSystem3 frames the view targets with it.
            Transform cameraTransform = MotionAiSystem3.camera.transform;
            cameraTransform.position = motionFrame.cameraPosition;
            cameraTransform.eulerAngles = motionFrame.cameraAngles;
        }

        /// <summary>
        /// The curve of the motion clip over the part's start, else the marker's own.
        /// </summary>
        private static MotionCurveType3 Curve(MotionSequencePart3 part)
        {
            CompositionClip3 motionClip = ProjectSystem3.currentProject.clips[CompositionClipType3.Motion].Find(c => c.motionAiParams != null
                && part.startFrame >= c.clipParams.startFrame && part.startFrame < c.clipParams.endFrame);
            return (motionClip ?? part.markerStart).motionAiParams.motionCurveType;
        }
    }
}
