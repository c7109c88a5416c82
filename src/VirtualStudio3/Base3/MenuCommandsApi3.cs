/*
 * Maps each menu command to the action that performs it, forwarding to Api3, the undo handler,
 * scene switching, media and audio import, inspector panels and several dialogs. It keeps no state
 * of its own. Keyboard shortcuts found by MenuCommandsHandler3 arrive in this same switch, and a
 * command without a case does nothing.
 */
using UnityEngine;
using VirtualStudio3.Audio3;
using VirtualStudio3.Media3;
using VirtualStudio3.Project3;
using VirtualStudio3.Scenes3;
using VirtualStudio3.Ui3.Inspector;
using VirtualStudio3.Ui3.Overlays;

namespace VirtualStudio3.Base3
{
    public abstract class MenuCommandsApi3
    {
        /// <summary>
        /// Each case calls one action, except Project_EditInfo, which chains a save and a display
        /// refresh.
        /// </summary>
        public static void ExecuteMenuCommand(MenuCommand3 command)
        {
            switch (command)
            {
                case MenuCommand3.Project_Manager:
                {
                    // Passes true, as the quit handler does when leaving the editor.
                    ScenesHandler3.OpenProjectsManagerFromEditor(true);
                }
                break;
                
                case MenuCommand3.Project_Save:
                {
                    Api3.QuickSave();
                }
                break;
                
                case MenuCommand3.Project_Save_As:
                {
                    Api3.SaveProject();
                }
                break;
                
                
                case MenuCommand3.Project_Export_Video:
                {
                    Api3.ExportVideo();
                }
                break;
                
                
                case MenuCommand3.Project_Export_Image:
                {
                    Api3.ExportImage();
                }
                break;

                
                case MenuCommand3.Project_Quit:
                {
                    // In a built player, Application.Quit raises Application.wantsToQuit. While
                    // ApplicationQuitHandler3 reports the Editor state, this autosaves and returns
                    // to the project manager instead of closing.
                    Application.Quit();
                }
                break;
                
                
                
                case MenuCommand3.Edit_Undo:
                {
                    UndoHandler.Undo();
                }
                break;

                case MenuCommand3.Edit_Redo:
                {
                    UndoHandler.Redo();
                }
                break;
                
                
                case MenuCommand3.Edit_Add_View_Marker:
                {
                    // Both marker commands add the marker at the playhead's current frame.
                    Api3.AddViewMarkerAtCurrentFrame();
                }
                break;
                
                case MenuCommand3.Edit_Add_Event_Marker:
                {
                    Api3.AddEventMarkerAtCurrentFrame();
                }
                break;
                
                case MenuCommand3.Edit_Deselect_All:
                {
                    Api3.Deselect();
                }
                break;
                
                
                case MenuCommand3.Edit_Delete_Selected_Clips:
                {
                    Api3.DeleteSelectedClips();
                }
                break;
                
                
                
                // Images and videos go through file browsers in MediaFileHandler3, while audio is
                // loaded through AudioSystem3.LoadSoundtrackAudio.
                case MenuCommand3.Import_Image:
                {
                    MediaFileHandler3.OpenFileBrowserToImportImage();
                }
                break;
                
                case MenuCommand3.Import_Video:
                {
                    MediaFileHandler3.OpenFileBrowserToImportVideo();
                }
                break;
                
                case MenuCommand3.Import_Audio:
                {
                    AudioSystem3.LoadSoundtrackAudio();
                }
                break;
                
                case MenuCommand3.Settings_Edit_Studio:
                {
                    // The four settings entries differ only in which inspector panel they open.
                    UiInspector3.OpenPanel(InspectorPanel.Studio);
                }
                break;
                
                case MenuCommand3.Settings_Edit_Lighting:
                {
                    UiInspector3.OpenPanel(InspectorPanel.Lighting);
                }
                break;
                
                case MenuCommand3.Settings_Post_Processing:
                {
                    UiInspector3.OpenPanel(InspectorPanel.PostProcessing);
                }
                break;
                
                case MenuCommand3.Settings_Project_Settings:
                {
                    UiInspector3.OpenPanel(InspectorPanel.ProjectSettings);
                }
                break;
                
                case MenuCommand3.Help_Open_UserManual:
                {
                    Api3.Help_Open_UserManual();
                }
                break;
                
                
                case MenuCommand3.Help_Open_QuickStart:
                {
                    Api3.Help_Open_QuickStart();
                }
                break;
                
                
                case MenuCommand3.Info_Open_About:
                {
                    Api3.Info_Open_About();
                }   
                break;
                
                case MenuCommand3.Info_Open_Feedback:
                {
                    // Feedback opens its own dialog directly rather than going through Api3.
                    UiFeedback3.Open();
                }
                break;
                
                
                
                case MenuCommand3.Project_EditInfo:
                {
                    // The dialog starts from the current project's info, and the callback saves
                    // the info it receives through ProjectsFileManager3 before refreshing the
                    // shown project name.
                    UiEditProjectInfo3.Open(ProjectSystem3.currentProjectInfo, projectInfo =>
                    {
                        ProjectsFileManager3.SaveProjectInfo(projectInfo);
                        Api3.UpdateProjectNameDisplay();
                    });
                }
                break;
            }
        }
    }
}
