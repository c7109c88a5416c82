/*
 * Fills the current project with a fixed sample set when the component starts: five clips each of
 * the Motion, Actor, Display, Overlay and Marker types. The clips are built directly and passed to
 * CompositionSystem3.AddClip instead of going through its factory methods.
 */
using UnityEngine;

namespace VirtualStudio3.Composition3
{
    public class Test : MonoBehaviour
    {
        // monobehaviour

        private void Start()
        {
            // Runs once per component, adding 25 clips and so raising the composition-changed
            // event 25 times and the marker-changed event 5 times.
            CreateTestClips();
        }

        private void CreateTestClips()
        {
            // Most groups start at frames 0, 200, 400, 600 and 800, with 100 frames each.
            AddTestClip(CompositionClipType3.Motion, "Motion 1", 0, 100, false, 0);
            AddTestClip(CompositionClipType3.Motion, "Motion 2", 200, 100, false, 0);
            AddTestClip(CompositionClipType3.Motion, "Motion 3", 400, 100, false, 0);
            AddTestClip(CompositionClipType3.Motion, "Motion 4", 600, 100, false, 0);
            AddTestClip(CompositionClipType3.Motion, "Motion 5", 800, 100, false, 0);

            // Actors differ: they start at 0, 300, 600, 600 and 800 with durations 200, 150, 300,
            // 100 and 100. Two actors therefore share frame 600, and the first three set the
            // media-player flag.
            AddTestClip(CompositionClipType3.Actor, "Actor 1", 0, 200, true, 0);
            AddTestClip(CompositionClipType3.Actor, "Actor 2", 300, 150, true, 1);
            AddTestClip(CompositionClipType3.Actor, "Actor 3", 600, 300, true, 2);
            AddTestClip(CompositionClipType3.Actor, "Actor 4", 600, 100, false, 0);
            AddTestClip(CompositionClipType3.Actor, "Actor 5", 800, 100, false, 0);

            AddTestClip(CompositionClipType3.Display, "Display 1", 0, 100, false, 0);
            AddTestClip(CompositionClipType3.Display, "Display 2", 200, 100, false, 0);
            AddTestClip(CompositionClipType3.Display, "Display 3", 400, 100, false, 0);
            AddTestClip(CompositionClipType3.Display, "Display 4", 600, 100, false, 0);
            AddTestClip(CompositionClipType3.Display, "Display 5", 800, 100, false, 0);

            AddTestClip(CompositionClipType3.Overlay, "Overlay 1", 0, 100, false, 0);
            AddTestClip(CompositionClipType3.Overlay, "Overlay 2", 200, 100, false, 0);
            AddTestClip(CompositionClipType3.Overlay, "Overlay 3", 400, 100, false, 0);
            AddTestClip(CompositionClipType3.Overlay, "Overlay 4", 600, 100, false, 0);
            AddTestClip(CompositionClipType3.Overlay, "Overlay 5", 800, 100, false, 0);

            // Markers here are named 1 to 5, have zero duration and get no motion-AI params,
            // unlike markers from CreateMarkerClipAtFrame.
            AddTestClip(CompositionClipType3.Marker, "1", 0, 0, false, 0);
            AddTestClip(CompositionClipType3.Marker, "2", 200, 0, false, 0);
            AddTestClip(CompositionClipType3.Marker, "3", 400, 0, false, 0);
            AddTestClip(CompositionClipType3.Marker, "4", 600, 0, false, 0);
            AddTestClip(CompositionClipType3.Marker, "5", 800, 0, false, 0);
        }

        /// <summary>
        /// hasMediaPlayer is only stored on the clip. No player is created here, and index is not
        /// used.
        /// </summary>
        private void AddTestClip(CompositionClipType3 clipType, string clipName, int startFrame, int duration, bool addTestMediaPlayer = false, int index = 0)
        {
            // No uid is assigned here, unlike the factory methods, which call Helpers3.CreateUid.
            CompositionClip3 clip = new CompositionClip3
            {
                clipType = clipType,
                clipParams = new ClipParams3
                {
                    name = clipName,
                    startFrame = startFrame,
                    duration = duration
                },
                mediaParams = new MediaParams3
                {
                    inFrame = 0,
                },
                hasMediaPlayer = addTestMediaPlayer
            };

            CompositionSystem3.AddClip(clip);
        }
    }
}
