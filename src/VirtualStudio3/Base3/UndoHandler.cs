using System.Collections.Generic;
using VirtualStudio3.Project3;

namespace VirtualStudio3.Base3
{
    /// <summary>
    /// Undo history as JSON snapshots of the whole project. _index is the snapshot of the current
    /// state; recording after an undo drops the redo steps.
    /// </summary>
    public abstract class UndoHandler
    {
        private static readonly List<string> _snapshots = new List<string>();
        private static int _index = -1;

        public static void RecordUndo()
        {
            _snapshots.RemoveRange(_index + 1, _snapshots.Count - _index - 1);
            _snapshots.Add(Serializer.Serialize(typeof(ProjectData3), ProjectSystem3.currentProject, false));
            _index = _snapshots.Count - 1;
        }

        public static void Undo()
        {
            if (_index > 0)
                Restore(_index - 1);
        }

        public static void Redo()
        {
            if (_index < _snapshots.Count - 1)
                Restore(_index + 1);
        }

        public static void Clear()
        {
            _snapshots.Clear();
            _index = -1;
        }

        /// <summary>
        /// The restored project is a new object, refreshed as a loaded project is, with new media
        /// players; the selection held clips of the replaced one.
        /// </summary>
        private static void Restore(int index)
        {
            _index = index;
            ProjectSystem3.currentProject = (ProjectData3) Serializer.Deserialize(typeof(ProjectData3), _snapshots[index]);
            Media3.MediaPlayerHandler3.CreateMediaPlayers();
            Composition3.ClipSelection3.A_Deselect(false);
            ApiEvents3.OnProjectLoaded();
            ApiEvents3.OnUndoOrRedo();
        }
    }
}
