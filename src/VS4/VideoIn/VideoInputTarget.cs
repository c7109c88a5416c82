/*
 * Declares VideoInputTarget; None is 0, so it is the default value.
 */
namespace VS4.VideoIn {
    public enum VideoInputTarget {
        None,
        Actor,
        Display,
        Overlay
    }
}
