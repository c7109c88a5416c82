using System;
using System.Collections.Generic;
using VirtualStudio3.Composition3;
using VS4;

namespace VirtualStudio3.Project3
{
    /// <summary>
    /// The saved project: clips by type, live settings and project settings. This is the JSON of
    /// version files and .vs1 files.
    /// </summary>
    [Serializable]
    public class ProjectData3
    {
        public Dictionary<CompositionClipType3, List<CompositionClip3>> clips = new Dictionary<CompositionClipType3, List<CompositionClip3>>();
        public LiveSetting4 liveSetting = new LiveSetting4();
        public ProjectSettings3 projectSettings = new ProjectSettings3();

        /// <summary>
        /// Every clip type has a list, since callers index by type.
        /// </summary>
        public ProjectData3()
        {
            foreach (CompositionClipType3 clipType in Enum.GetValues(typeof(CompositionClipType3)))
            {
                clips[clipType] = new List<CompositionClip3>();
            }
        }
    }

    [Serializable]
    public class ProjectSettings3
    {
        public bool castShadows = true;
        public bool showLightRig;
        /// <summary>
        /// 25 seconds at the timeline rate of 60 fps.
        /// </summary>
        public int projectDurationFrames = 1500;
    }
}
