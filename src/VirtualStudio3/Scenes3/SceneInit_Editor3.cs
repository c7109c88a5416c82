/*
 * Sets up the editor scene from the init record that ScenesHandler3 saved before loading it. Awake
 * picks the project: a template loads its info and opens the edit-info dialog, whose callback
 * saves, refreshes the name display and autosaves; an existing project or tutorial loads its info
 * only if its folder exists. Any other case disables this component and returns to the projects
 * manager. Start then switches to Timeline mode, initializes media and loads the last edited
 * version, relying on currentProjectInfo from Awake.
 */
using System.IO;
using UnityEngine;
using VirtualStudio3.Base3;
using VirtualStudio3.Project3;
using VirtualStudio3.Media3;
using VirtualStudio3.Ui3.Overlays;

namespace VirtualStudio3.Scenes3
{
    public class SceneInit_Editor3 : MonoBehaviour
    {
        private void Awake()
        {
            InitInfo initInfo = ScenesHandler3.GetInitInfo();
            Debug.Log(initInfo.command + " -> " + initInfo.path);
            
            // Select Template
            if (initInfo.command == InitCommand.OpenTemplate)
            {
                ProjectSystem3.currentProjectInfo = ProjectsFileManager3.LoadProjectInfo(initInfo.path);

                UiEditProjectInfo3.Open(ProjectSystem3.currentProjectInfo, (projectInfo) =>
                {
                    ProjectsFileManager3.SaveProjectInfo(projectInfo);
                    Api3.UpdateProjectNameDisplay();
                    Api3.AutoSave();
                }, true);
                // The component stays enabled here, so Start still runs for a template and loads
                // its last edited version.
                return;
            }

            // Select Existing Project
            if (initInfo.command == InitCommand.OpenProject || initInfo.command == InitCommand.OpenTutorial)
            {
                // A project folder that no longer exists sends the user back to the manager
                // instead of loading.
                if (!Directory.Exists(initInfo.path))
                {
                    // Start is not run for a scene that is being left.
                    enabled = false;
                    ScenesHandler3.OpenProjectsManagerFromEditor(true);
                    return;
                }

                Debug.Log("Open Project: " + initInfo.path);
                ProjectSystem3.currentProjectInfo = ProjectsFileManager3.LoadProjectInfo(initInfo.path);
                return;
            }

            // Reached for None and any other command not handled above.
            enabled = false;
            ScenesHandler3.OpenProjectsManagerFromEditor(true);
        }

        private void Start()
        {
            Api3.applicationMode = ApplicationMode.Timeline;
            MediaFileHandler3.Initialize();
            Api3.LoadProjectVersion(ProjectSystem3.currentProjectInfo.lastEditedVersionIndex);
        }
    }
}
