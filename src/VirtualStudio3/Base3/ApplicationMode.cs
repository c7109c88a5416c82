/*
 * Declares ApplicationMode with two members; Timeline is 0 and therefore the default.
 */
namespace VirtualStudio3.Base3 {
    public enum ApplicationMode {
        Timeline,
        Live
    }
}
