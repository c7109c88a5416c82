
/*
 * Declares ApplicationState with four members; Login is 0 and therefore the default value.
 */
namespace VirtualStudio3.Base3 {
    public enum ApplicationState {
        Login,
        ProjectManager,
        Editor,
        Live
    }
}
