using VirtualStudio3.Composition3;

namespace VirtualStudio3.Ui3.Inspector
{
    /// <summary>
    /// What an inspector panel is opened for: the clip, or nothing.
    /// </summary>
    public class InspectorArgs
    {
        public CompositionClip3 clip;
    }
}
