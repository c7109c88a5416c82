/*
 * Declares TransportEvent3 with six members; Play is 0 and the default.
 */
namespace VirtualStudio3.Ui3.Cg3 {
    public enum TransportEvent3 {
        Play,
        Pause,
        SetFrame,
        OffsetFrame,
        SetInFrame,
        SetOutFrame
    }
}
