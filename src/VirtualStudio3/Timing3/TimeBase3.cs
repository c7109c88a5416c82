using UnityEngine;
using VirtualStudio3.Actor3;
using VirtualStudio3.Base3;
using VirtualStudio3.Composition3;
using VirtualStudio3.Project3;

namespace VirtualStudio3.Timing3
{
    /// <summary>
    /// The playhead of the timeline. Frame and play state are static; the scene instance advances
    /// the frame while playing and hands the actor clip under the playhead to ActorSystem3.
    /// </summary>
    public class TimeBase3 : MonoBehaviour
    {
        /// <summary>
        /// Target frames per second of the timeline (the engine runs at the same rate).
        /// </summary>
        public const int frameRate = 60;

        public static int currentFrame;

        public static bool isPlaying;

        private static float _playFrames;

        private void Awake()
        {
            ApiEvents3.doUpdateClips.AddListener(UpdateActorClip);
        }

        private void OnDestroy()
        {
            ApiEvents3.doUpdateClips.RemoveListener(UpdateActorClip);
            isPlaying = false;
        }

        private void Update()
        {
            if (!isPlaying)
            {
                return;
            }

            // Elapsed time in frames; whole frames are taken off, the rest carries on.
            _playFrames += Time.deltaTime * frameRate;
            int steps = Mathf.RoundToInt(_playFrames);
            if (steps == 0)
            {
                return;
            }

            _playFrames -= steps;
            int endFrame = ProjectSystem3.currentProject.projectSettings.projectDurationFrames;
            A_SetFrame(Mathf.Min(currentFrame + steps, endFrame));
            if (currentFrame >= endFrame)
            {
                A_Stop();
            }
        }

        private static void UpdateActorClip(int frame)
        {
            foreach (CompositionClip3 clip in ProjectSystem3.currentProject.clips[CompositionClipType3.Actor])
            {
                // The sample clips of Composition3.Test carry no actor settings and are skipped.
                if (clip.actorParams != null && frame >= clip.clipParams.startFrame && frame < clip.clipParams.endFrame)
                {
                    ActorSystem3.SetCurrentActorClip(clip, clip.clipParams.isActive);
                }
            }
        }

        public static void A_SetFrame(int frame)
        {
            currentFrame = frame;
            ApiEvents3.OnFrameChanged();
        }

        public static void A_Play()
        {
            _playFrames = 0;
            ApiEvents3.OnPreparePlay(currentFrame);
            isPlaying = true;
            ApiEvents3.OnBeginPlay(currentFrame);
        }

        public static void A_Stop()
        {
            isPlaying = false;
            ApiEvents3.OnStop(currentFrame);
        }
    }
}
