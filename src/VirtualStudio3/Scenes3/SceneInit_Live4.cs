/*
 * Live-mode counterpart of the editor scene setup. Awake accepts only OpenProject or OpenTutorial
 * with an existing folder and loads that project's info; every other case disables this component
 * and returns to the projects manager. Start sets Live mode, initializes media and loads the last
 * edited version.
 */
using System.IO;
using UnityEngine;
using VirtualStudio3.Base3;
using VirtualStudio3.Project3;
using VirtualStudio3.Media3;
using VS4;

namespace VirtualStudio3.Scenes3
{
    public class SceneInit_Live4 : MonoBehaviour
    {
        private void Awake()
        {
            InitInfo initInfo = ScenesHandler3.GetInitInfo();
            Debug.Log(initInfo.command + " -> " + initInfo.path);

            // Select Existing Project
            if (initInfo.command == InitCommand.OpenProject || initInfo.command == InitCommand.OpenTutorial)
            {
                if (!Directory.Exists(initInfo.path))
                {
                    // Start is not run for a scene that is being left.
                    enabled = false;
                    ScenesHandler3.OpenProjectsManagerFromLive(true);
                    return;
                }

                Debug.Log("Open Project: " + initInfo.path);
                ProjectSystem3.currentProjectInfo = ProjectsFileManager3.LoadProjectInfo(initInfo.path);
                return;
            }

            // Templates end up here too, since this scene has no template branch.
            enabled = false;
            ScenesHandler3.OpenProjectsManagerFromLive(true);
        }

        private void Start()
        {
            Api3.applicationMode = ApplicationMode.Live;
            MediaFileHandler3.Initialize();
            // LiveSystem4 is initialized only in the completion callback, after the version load
            // reports that it is done.
            Api3.LoadProjectVersionLive(ProjectSystem3.currentProjectInfo.lastEditedVersionIndex, () =>
            {
                LiveSystem4.Initialize();
            });
        }
    }
}
