/*
 * Declares AutoVideoTransitionType3 with four members numbered 0 to 3, None first.
 */
namespace VirtualStudio3.Composition3 {
    
    public enum AutoVideoTransitionType3 {
        None,
        Start,
        End,
        Cross
    }
}
