using System.Collections.Generic;
using System.IO;
using UnityEngine.Events;
using VirtualStudio3.Base3;
using VirtualStudio3.Composition3;
using VirtualStudio3.Media3;

namespace VirtualStudio3.Project3
{
    /// <summary>
    /// Holds the open project and reads and writes its JSON file. QuickSave writes to the file
    /// last loaded or saved.
    /// </summary>
    public abstract class ProjectSystem3
    {
        public static ProjectData3 currentProject = new ProjectData3();
        public static ProjectInfo3 currentProjectInfo;
        /// <summary>
        /// False while a project is read; DVE updates wait for it.
        /// </summary>
        public static bool loadFinished;

        private static string _projectFilePath;

        public static void LoadProjectVersion(string path, UnityAction onFinish)
        {
            LoadProject(path, onFinish);
        }

        /// <summary>
        /// A file that does not exist yet (a new project's first version) loads an empty project,
        /// which the next save writes there.
        /// </summary>
        public static void LoadProject(string path, UnityAction onFinish)
        {
            loadFinished = false;
            currentProject = File.Exists(path)
                ? (ProjectData3) Serializer.Deserialize(typeof(ProjectData3), File.ReadAllText(path))
                : new ProjectData3();
            _projectFilePath = path;
            Api3.canQuickSave = true;
            loadFinished = true;

            MediaPlayerHandler3.CreateMediaPlayers();
            // Missing media only raises the flag; the project still opens.
            string mediaPath = currentProjectInfo.mediaPath;
            foreach (List<CompositionClip3> clipsOfType in currentProject.clips.Values)
            {
                foreach (CompositionClip3 clip in clipsOfType)
                {
                    if (clip.mediaParams != null && !string.IsNullOrEmpty(clip.mediaParams.mediaPoolFileName)
                        && !File.Exists(Path.Combine(mediaPath, clip.mediaParams.mediaPoolFileName)))
                    {
                        Api3.hasMediaLoadErrors = true;
                    }
                }
            }

            // Selected clips belong to the project before.
            ClipSelection3.A_Deselect(false);
            // The loaded state is the first undo step.
            UndoHandler.Clear();
            UndoHandler.RecordUndo();
            ApiEvents3.OnProjectLoaded();
            onFinish();
        }

        public static void SaveProject(string path)
        {
            File.WriteAllText(path, Serializer.Serialize(typeof(ProjectData3), currentProject, true));
            _projectFilePath = path;
            Api3.canQuickSave = true;
        }

        public static void QuickSave()
        {
            SaveProject(_projectFilePath);
        }

        /// <summary>
        /// The cleared project has no file, so a quick save asks for one instead of overwriting
        /// the previous project.
        /// </summary>
        public static void ClearProject()
        {
            currentProject = new ProjectData3();
            _projectFilePath = null;
            Api3.canQuickSave = false;
            ApiEvents3.Do_ClearProject();
            UndoHandler.RecordUndo();
        }
    }
}
