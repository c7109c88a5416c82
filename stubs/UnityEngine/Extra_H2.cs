// Stand-in for the Unity engine (UnityEngine.EngineHost): clears the renderer, drag-and-drop and NDI stand-in state on Reset.
namespace UnityEngine
{
    public static partial class EngineHost
    {
        static partial void ResetStandIns()
        {
            UniversalDragDrop.DragDrop.Clear();
            Klak.Ndi.NdiSender._senders.Clear();
            RenderTexture.active = null;
            Graphics.lastTarget = null;
        }
    }
}
