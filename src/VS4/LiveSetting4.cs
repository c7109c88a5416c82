/*
 * Serializable live setup held by the project: clips for the actor, the display and each camera
 * view, sixteen media button slots, and the video input type and name for actor, display and
 * overlay; LiveSystem4 fills missing clips.
 */
using System;
using VirtualStudio3.Composition3;

namespace VS4
{
    [Serializable]
    public class LiveSetting4
    {
        public CompositionClip3 actorSettingsClip;
        public CompositionClip3 displaySettingsClip;
        public CompositionClip3[] viewSettingsClips;
        public LiveMediaButton[] liveMediaButtons = new LiveMediaButton[16];

        public VideoIn.VideoInputType actorVideoInputType;
        public string actorLiveInputName;
        public VideoIn.VideoInputType displayVideoInputType;
        public string displayLiveInputName;
        public VideoIn.VideoInputType overlayVideoInputType;
        public string overlayLiveInputName;
    }
}
