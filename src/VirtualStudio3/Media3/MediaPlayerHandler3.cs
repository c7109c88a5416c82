using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VirtualStudio3.Composition3;
using VirtualStudio3.Project3;

namespace VirtualStudio3.Media3
{
    /// <summary>
    /// One media player object per clip that shows a media file, kept by clip uid.
    /// </summary>
    public static class MediaPlayerHandler3
    {
        public static readonly Dictionary<string, MediaPlayerTmp3> mediaPlayers = new Dictionary<string, MediaPlayerTmp3>();

        public static void CreateMediaPlayer(CompositionClip3 clip)
        {
            if (clip.mediaParams == null || clip.mediaParams.type == MediaType3.None)
            {
                return;
            }

            MediaPlayerTmp3 player = new GameObject("MediaPlayer " + clip.clipParams.name).AddComponent<MediaPlayerTmp3>();
            player.Open(clip);
            mediaPlayers[clip.uid] = player;
            clip.hasMediaPlayer = true;
        }

        /// <summary>
        /// Replaces the players with one per media clip of the current project (after a load or
        /// an undo, whose clips are new objects).
        /// </summary>
        public static void CreateMediaPlayers()
        {
            Clear();
            foreach (List<CompositionClip3> clips in ProjectSystem3.currentProject.clips.Values)
            {
                foreach (CompositionClip3 clip in clips)
                {
                    CreateMediaPlayer(clip);
                }
            }
        }

        public static void RemoveMediaPlayer(string uid)
        {
            if (mediaPlayers.TryGetValue(uid, out MediaPlayerTmp3 player))
            {
                // A scene change may already have destroyed the player.
                if (player != null)
                {
                    Object.Destroy(player.gameObject);
                }
                mediaPlayers.Remove(uid);
            }
        }

        /// <summary>
        /// Removes the players whose clip is no longer in the project.
        /// </summary>
        public static void RemoveUnusedMediaPlayers()
        {
            foreach (string uid in mediaPlayers.Keys.ToList())
            {
                if (CompositionSystem3.GetClipByUid(uid) == null)
                {
                    RemoveMediaPlayer(uid);
                }
            }
        }

        public static void Clear()
        {
            foreach (string uid in mediaPlayers.Keys.ToList())
            {
                RemoveMediaPlayer(uid);
            }
        }
    }
}
