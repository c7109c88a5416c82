/*
 * Declares the inspector panel kinds, with None at 0, and an interface with an open callback that
 * takes arguments and a close callback.
 */
namespace VirtualStudio3.Ui3.Inspector {
    public enum InspectorPanel {
        None,
        BlockMultiEdit,
        MediaPoolItem,
        ActorClip,
        DisplayClip,
        OverlayClip,
        MotionClip,
        Marker,
        Transition,
        PostProcessing,
        Lighting,
        Studio,
        ProjectSettings
    }

    public interface IInspectorPanel {
        void OnOpen(InspectorArgs args);
        void OnClose();
    }

}
