/*
 * Static entry points that create, register, delete and look up clips in the current project's
 * per-type clip lists. The factory methods fill a clip's shared and type-specific parameter
 * objects and then pass it to AddClip. AddClip appends the clip to the list for its clip type and
 * raises the composition-changed event, plus the marker-changed event for markers. DeleteClip
 * tears down the clip's scene object, media player and timeline entry, then removes it from its
 * list and raises the same events. The MonoBehaviour part only records the component in a static
 * field while it is alive.
 */
using System.Collections.Generic;
using VirtualStudio3.Project3;
using VirtualStudio3.Base3;
using VirtualStudio3.Ui3.Timeline;
using VirtualStudio3.MotionAi3;
using VirtualStudio3.Media3;
using VirtualStudio3.Timing3;
using VirtualStudio3.Actor3;
using VirtualStudio3.Audio3;
using UnityEngine;

namespace VirtualStudio3.Composition3
{
    public class CompositionSystem3 : MonoBehaviour
    {
        private static CompositionSystem3 _instance;

        // monobehaviour

        private void Awake()
        {
            // set instance
            _instance = this;
        }

        private void OnDestroy()
        {
            // remove instance
            _instance = null;
        }

        // create clip at frame

        public static CompositionClip3 CreateMediaClipAtFrame(CompositionClipType3 type, int frame, MediaPoolItem3 mediaPoolItem)
        {
            // calculate duration
            int duration = 300;
            // Non-video media keep the 300-frame default; a video clip spans its trimmed range
            // instead, e.g. inFrame 20 and outFrame 140 give 120 frames.
            if (mediaPoolItem.type == MediaType3.Video)
            {
                duration = mediaPoolItem.outFrame - mediaPoolItem.inFrame;
            }

            // create clip
            CompositionClip3 newClip = new CompositionClip3
            {
                uid = Helpers3.CreateUid(),
                clipType = type,
                clipParams = new ClipParams3
                {
                    startFrame = frame,
                    duration = duration,
                    name = mediaPoolItem.customName
                },
                mediaParams = new MediaParams3
                {
                    type = mediaPoolItem.type,
                    mediaPoolFileName = mediaPoolItem.fileName,
                    inFrame = mediaPoolItem.inFrame,
                    outFrame = mediaPoolItem.outFrame,
                    durationFrames = mediaPoolItem.durationFrames,
                    iconPath = MediaImporter3.SaveIconAndCreateIconPath(mediaPoolItem.icon)
                }
            };

            // set specific params
            // actor
            if (newClip.clipType == CompositionClipType3.Actor)
            {
                // Actors get actor and actor-audio params. Display and overlay clips get
                // media-audio params only when their media is video, and overlays also get overlay
                // params. The media player is then created before AddClip raises the change
                // events.
                newClip.actorParams = new ActorParams3();
                newClip.actorAudioParams = new ActorAudioParams3();
            }
            // overlay or display
            else if (newClip.clipType == CompositionClipType3.Display || newClip.clipType == CompositionClipType3.Overlay)
            {
                // video
                if (newClip.mediaParams.type == MediaType3.Video)
                {
                    newClip.mediaAudioParams = new MediaAudioParams3();
                }

                // overlay
                if (newClip.clipType == CompositionClipType3.Overlay)
                {
                    newClip.overlayParams = new OverlayClipParams3();
                }
            }

            // create media player
            MediaPlayerHandler3.CreateMediaPlayer(newClip);

            // add clip
            AddClip(newClip);

            // return clip
            return newClip;
        }

        /// <summary>
        /// Only Marker is handled, placed at TimeBase3.currentFrame; any other type returns null
        /// without creating anything.
        /// </summary>
        public static CompositionClip3 CreateClipAtCurrentFrame(CompositionClipType3 clipType)
        {
            // declare
            CompositionClip3 newClip = null;

            // check clip type
            if (clipType == CompositionClipType3.Marker)
            {
                // create marker clip
                newClip = CreateMarkerClipAtFrame(TimeBase3.currentFrame);
            }

            // return new clip
            return newClip;
        }

        // create clips

        private static CompositionClip3 CreateMarkerClipAtFrame(int frame)
        {
            // create clip
            CompositionClip3 newClip = new CompositionClip3
            {
                uid = Helpers3.CreateUid(),
                clipType = CompositionClipType3.Marker,
            };

            // set params
            newClip.clipParams = new ClipParams3 { startFrame = frame, duration = 0, name = "M" };
            // Markers are zero-length and named "M", and they get motion-AI params. Unlike media
            // clips, they get no media params or media player.
            newClip.motionAiParams = new MotionAiParams3();

            // add clip
            AddClip(newClip);

            // return clip
            return newClip;
        }

        // clips

        public static void AddClip(CompositionClip3 clip)
        {
            // add clip to clips
            ProjectSystem3.currentProject.clips[clip.clipType].Add(clip);

            // update composition
            ApiEvents3.OnCompositionChanged();
            // The target list is chosen by clip type, so a type missing from the project
            // dictionary makes the indexer throw KeyNotFoundException. Listeners of either event
            // see the clip already in its list.
            if (clip.clipType == CompositionClipType3.Marker)
            {
                // update markers
                ApiEvents3.OnMarkerChanged();
            }
        }

        /// <summary>
        /// The scene object, media player and timeline UI are removed first, the latter two by uid.
        /// The clip leaves its type list only afterwards, and the events fire last. If the clip is
        /// not in the list, Remove does nothing but the events still fire.
        /// </summary>
        public static void DeleteClip(CompositionClip3 clip)
        {
            // destroy gameobject
            clip.DestroyClip();

            // destroy media player
            MediaPlayerHandler3.RemoveMediaPlayer(clip.uid);

            // destroy ui clip
            UiTimeline3.RemoveUiClip(clip.uid);

            // remove from composition
            ProjectSystem3.currentProject.clips[clip.clipType].Remove(clip);

            // update composition
            ApiEvents3.OnCompositionChanged();
            if (clip.clipType == CompositionClipType3.Marker)
            {
                // update markers
                ApiEvents3.OnMarkerChanged();
            }
        }

        // getters

        // clip type
        public static List<CompositionClip3> GetClips(CompositionClipType3 clipType) { return ProjectSystem3.currentProject.clips[clipType]; }

        /// <summary>
        /// Linear scan across every type's list that returns the first uid match, or null. With
        /// duplicated uids the result depends on the dictionary's enumeration order.
        /// </summary>
        public static CompositionClip3 GetClipByUid(string clipUid)
        {
            foreach (List<CompositionClip3> clipsOfType in ProjectSystem3.currentProject.clips.Values)
            {
                foreach (CompositionClip3 clip in clipsOfType)
                {
                    if (clip.uid == clipUid)
                    {
                        return clip;
                    }
                }
            }

            return null;
        }
    }
}
