/*
 * Declares clip types and media types for compositions; None is 0 in both.
 */
namespace VirtualStudio3.Composition3
{
    public enum CompositionClipType3
    {
        None,
        Motion,
        Actor,
        Display,
        Overlay,
        Marker
    }
    
    public enum MediaType3
    {
        None,
        Image,
        Video
    }
}
