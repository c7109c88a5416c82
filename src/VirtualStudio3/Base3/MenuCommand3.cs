/*
 * Declares menu groups and menu commands; nothing here ties a command to its group.
 */
namespace VirtualStudio3.Base3
{
    public enum MenuGroup3
    {
        /// <summary>
        /// None is 0, so it is the value of an unset group.
        /// </summary>
        None,
        Project,
        Edit,
        Media,
        Settings,
        Info,
        Help
    }

    public enum MenuCommand3
    {
        None,
        
        Project_Manager,
        Project_EditInfo,
        Project_Save,
        Project_Save_As,
        Project_Export_Video,
        Project_Export_Image,
        Project_Quit,

        /// <summary>
        /// Blank lines do not reset numbering: Project_Manager is 1, so Edit_Undo is 8, and
        /// inserting a member shifts every later value.
        /// </summary>
        Edit_Undo,
        Edit_Redo,
        Edit_Add_View_Marker,
        Edit_Add_Event_Marker,
        Edit_Deselect_All,
        Edit_Delete_Selected_Clips,
        
        Import_Image,
        Import_Video,
        Import_Audio,

        Settings_Edit_Studio,
        Settings_Edit_Lighting,
        Settings_Post_Processing,
        Settings_Project_Settings,
        
        Help_Open_UserManual,
        Help_Open_QuickStart,
        
        Info_Open_About,
        Info_Open_Feedback
    }
}
