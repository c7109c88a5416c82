using System.Collections.Generic;
using VirtualStudio3.Base3;

namespace VirtualStudio3.Composition3
{
    /// <summary>
    /// The clips selected on the timeline (or in live mode); the last one added is the selected clip.
    /// </summary>
    public abstract class ClipSelection3
    {
        public static readonly List<CompositionClip3> selection = new List<CompositionClip3>();

        public static CompositionClip3 selectedClip => selection.Count > 0 ? selection[^1] : null;

        /// <summary>
        /// Replaces the selection with the clip; with Shift held the clip is added (or moved to the end).
        /// </summary>
        public static void Select(CompositionClip3 clip)
        {
            if (!KeyboardInput3.holdShift)
            {
                selection.Clear();
            }

            selection.Remove(clip);
            selection.Add(clip);
            ApiEvents3.OnSelectionChanged();
        }

        public static void A_Deselect(bool raiseEvent)
        {
            selection.Clear();
            if (raiseEvent)
            {
                ApiEvents3.OnDeselect();
            }
        }
    }
}
