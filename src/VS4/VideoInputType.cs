/*
 * Declares VideoInputType; None is 0, the default, followed by Webcam and Ndi.
 */
namespace VS4 {
    public enum VideoInputType {
        None,
        Webcam,
        Ndi
    }
}
