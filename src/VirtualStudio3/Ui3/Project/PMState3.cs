/*
 * Declares PMState3 with five members; NewProject is 0 and the default.
 */
namespace VirtualStudio3.Ui3.Project {
    
    public enum PMState3 {
        NewProject,
        UserProjects,
        Tutorials,
        ProjectTemplates,
        UserTemplates
    }
}
