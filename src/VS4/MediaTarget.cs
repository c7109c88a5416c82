/*
 * Declares MediaTarget with two members, Display (0) and Overlay (1).
 */
namespace VS4 {
    
    public enum MediaTarget {
        Display,
        Overlay
    }
}
