/*
 * Declares LightGroup3 with five members; Center is 0 and the default.
 */
namespace VirtualStudio3.Studio3 {
    public enum LightGroup3 {
        Center,
        FrontLeft,
        FrontRight,
        BackLeft,
        BackRight
    }
}
