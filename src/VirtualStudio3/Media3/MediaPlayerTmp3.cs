using System.IO;
using UnityEngine;
using VirtualStudio3.Composition3;
using VirtualStudio3.Project3;
using VirtualStudio3.Timing3;

namespace VirtualStudio3.Media3
{
    /// <summary>
    /// Holds a clip's media: its file, and whether it plays, which it does while the timeline plays
    /// inside the clip.
    /// </summary>
    public class MediaPlayerTmp3 : MonoBehaviour
    {
        public CompositionClip3 clip;
        public string filePath;
        public bool isPlaying;

        public void Open(CompositionClip3 mediaClip)
        {
            clip = mediaClip;
            filePath = Path.Combine(ProjectSystem3.currentProjectInfo.mediaPath, clip.mediaParams.mediaPoolFileName);
        }

        private void Update()
        {
            int clipFrame = TimeBase3.currentFrame - clip.clipParams.startFrame;
            isPlaying = filePath != null && TimeBase3.isPlaying && clipFrame >= 0 && clipFrame < clip.clipParams.duration;
        }

        /// <summary>
        /// Closes the media of every player: the file is let go.
        /// </summary>
        public static void CloseMedia()
        {
            foreach (MediaPlayerTmp3 player in MediaPlayerHandler3.mediaPlayers.Values)
            {
                player.filePath = null;
                player.isPlaying = false;
            }
        }

        public static void Pause()
        {
            foreach (MediaPlayerTmp3 player in MediaPlayerHandler3.mediaPlayers.Values)
            {
                player.isPlaying = false;
            }
        }
    }
}
