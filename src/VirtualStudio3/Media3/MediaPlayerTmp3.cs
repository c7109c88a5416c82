using System.IO;
using UnityEngine;
using VirtualStudio3.Composition3;
using VirtualStudio3.Project3;
using VirtualStudio3.Timing3;

namespace VirtualStudio3.Media3
{
    /// <summary>
    /// Holds a clip's media: its file, the image for image media, and whether it plays, which it
    /// does while the timeline plays inside the clip.
    /// </summary>
    public class MediaPlayerTmp3 : MonoBehaviour
    {
        public CompositionClip3 clip;
        public string filePath;
        public Texture2D texture;
        public bool isPlaying;

        public void Open(CompositionClip3 mediaClip)
        {
            clip = mediaClip;
            filePath = Path.Combine(ProjectSystem3.currentProjectInfo.mediaPath, clip.mediaParams.mediaPoolFileName);
            // A missing file leaves the player without an image; the project load warns about it.
            if (clip.mediaParams.type == MediaType3.Image && File.Exists(filePath))
            {
                texture = MediaImporter3.LoadImage(filePath);
            }
        }

        private void Update()
        {
            int clipFrame = TimeBase3.currentFrame - clip.clipParams.startFrame;
            isPlaying = filePath != null && TimeBase3.isPlaying && clipFrame >= 0 && clipFrame < clip.clipParams.duration;
        }

        /// <summary>
        /// Closes the media of every player: the file and image are let go.
        /// </summary>
        public static void CloseMedia()
        {
            foreach (MediaPlayerTmp3 player in MediaPlayerHandler3.mediaPlayers.Values)
            {
                player.filePath = null;
                player.texture = null;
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
