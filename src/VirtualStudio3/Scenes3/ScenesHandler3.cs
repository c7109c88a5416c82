/*
 * Passes startup instructions between scenes through a JSON file in the persistent data path: a
 * caller saves an InitInfo and loads a scene, and that scene's init component reads it back in
 * Awake. GetInitInfo writes a default record when the file is missing, so a first run reads
 * command None. The projects-manager methods store the current project's uid with SelectProject,
 * or an empty uid with None when no project is loaded, before switching scenes.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using VirtualStudio3.Project3;

namespace VirtualStudio3.Scenes3
{
    [System.Serializable]
    public class InitInfo
    {
        public string path;
        public string uid;
        /// <summary>
        /// None is the default the scene init components treat as "return to the projects manager".
        /// </summary>
        public InitCommand command = InitCommand.None;
    }

    public abstract class ScenesHandler3
    {
        /// <summary>
        /// Every scene reads and writes this one file, so each save overwrites the previous
        /// instruction.
        /// </summary>
        private static string initFile => Path.Combine(Application.persistentDataPath, "editorInit");

        public static InitInfo GetInitInfo()
        {
            if (!File.Exists(initFile))
                SaveInitInfo(new InitInfo());

            var json = File.ReadAllText(initFile);
            
            return (InitInfo) Serializer.Deserialize(typeof(InitInfo), json);
        }

        public static void SaveInitInfo(InitInfo info)
        {
            var json = Serializer.Serialize(typeof(InitInfo), info, formatting: true);
            File.WriteAllText(initFile, json);
        }

        public static void LoadEditor(InitInfo initInfo)
        {
            // Saving before the load ensures the new scene's Awake reads this record and not a
            // stale one.
            SaveInitInfo(initInfo);
            SceneManager.LoadScene("1-VirtualStudio-Editor");
        }

        public static void LoadLive(InitInfo initInfo)
        {
            SaveInitInfo(initInfo);
            SceneManager.LoadScene("3-VirtualStudio-Live");
        }

        public static void OpenProjectsManagerFromEditor(bool unloadEditor)
        {
            if (ProjectSystem3.currentProjectInfo == null || string.IsNullOrEmpty(ProjectSystem3.currentProjectInfo.uid))
                SaveInitInfo(new InitInfo { uid = "", command = InitCommand.None });
            else
                SaveInitInfo(new InitInfo { uid = ProjectSystem3.currentProjectInfo.uid, command = InitCommand.SelectProject });

            SceneManager.LoadScene("2-ProjectsManager");
            
            if (unloadEditor)
                SceneManager.UnloadSceneAsync("1-VirtualStudio-Editor");
        }

        public static void OpenProjectsManagerFromLive(bool unloadLive)
        {
            if (ProjectSystem3.currentProjectInfo == null || string.IsNullOrEmpty(ProjectSystem3.currentProjectInfo.uid))
                SaveInitInfo(new InitInfo { uid = "", command = InitCommand.None });
            else
                SaveInitInfo(new InitInfo { uid = ProjectSystem3.currentProjectInfo.uid, command = InitCommand.SelectProject });

            SceneManager.LoadScene("2-ProjectsManager");
            
            if (unloadLive)
                SceneManager.UnloadSceneAsync("3-VirtualStudio-Live");
        }
    }
}
