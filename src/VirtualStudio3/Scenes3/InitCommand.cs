/*
 * Declares InitCommand; None is last at 6, so the default value is NewProject.
 */
namespace VirtualStudio3.Scenes3 {
    public enum InitCommand {
        NewProject,
        OpenProject,
        OpenTemplate,
        OpenTutorial,
        OpenAutoSave,
        SelectProject,
        None
    }
}
