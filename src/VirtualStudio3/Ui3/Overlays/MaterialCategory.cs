/*
 * Declares MaterialCategory with two members, Counter (0) and Floor (1).
 */
namespace VirtualStudio3.Ui3.Overlays {
    
    public enum MaterialCategory {
        Counter,
        Floor
    }
}
