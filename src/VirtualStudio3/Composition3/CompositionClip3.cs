using System;
using UnityEngine;
using VirtualStudio3.Actor3;
using VirtualStudio3.Audio3;
using VirtualStudio3.Dve3;
using VirtualStudio3.MotionAi3;

namespace VirtualStudio3.Composition3
{
    /// <summary>
    /// One clip of the project. Only the params of its type are set; the others stay null.
    /// </summary>
    [Serializable]
    public class CompositionClip3
    {
        public string uid;
        public CompositionClipType3 clipType;
        public ClipParams3 clipParams;
        public MediaParams3 mediaParams;
        public ActorParams3 actorParams;
        public ActorAudioParams3 actorAudioParams;
        public MediaAudioParams3 mediaAudioParams;
        public OverlayClipParams3 overlayParams;
        public MotionAiParams3 motionAiParams;
        public bool isMisplaced;
        public bool hasMediaPlayer;

        /// <summary>
        /// Scene object shown for this clip, if one was made. Never saved.
        /// </summary>
        [NonSerialized] public GameObject gameObject;

        /// <summary>
        /// Destroys the clip's scene object. Its media player and timeline clip are removed by
        /// their own handlers.
        /// </summary>
        public void DestroyClip()
        {
            if (gameObject != null)
                UnityEngine.Object.Destroy(gameObject);
            gameObject = null;
        }
    }

    [Serializable]
    public class ClipParams3
    {
        public string name;
        public int startFrame;
        public int duration;
        public bool isActive = true;
        public bool isLocked;
        /// <summary>
        /// Transition lengths as TransitionsSystem3 last computed them; the user* values are the
        /// lengths the user set.
        /// </summary>
        public int startTransitionFrames;
        public int endTransitionFrames;
        public int userStartTransitionFrames;
        public int userEndTransitionFrames;

        public int endFrame => startFrame + duration;
    }

    [Serializable]
    public class MediaParams3
    {
        public MediaType3 type;
        /// <summary>
        /// File name inside the project's media folder.
        /// </summary>
        public string mediaPoolFileName;
        public int inFrame;
        public int outFrame;
        public int durationFrames;
        public string iconPath;
        public MediaTransition3 startTransition = new MediaTransition3();
        public MediaTransition3 endTransition = new MediaTransition3();
    }

    [Serializable]
    public class MediaTransition3
    {
        public DveTransitionEffect3 effect = DveTransitionEffect3.Crossfade;
        public float softness;
        public bool invert;
        public bool flipH;
        public bool flipV;
    }

    [Serializable]
    public class OverlayClipParams3
    {
        public float opacity = 1f;
        public float removeBlack;
        public bool keyActive;
    }
}
