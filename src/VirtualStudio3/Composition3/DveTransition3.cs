using VirtualStudio3.Dve3;

namespace VirtualStudio3.Composition3
{
    /// <summary>
    /// A start, end or cross transition between frames, as TransitionsSystem3 builds it from the
    /// clips. backgroundClip is null for a start, foregroundClip for an end.
    /// </summary>
    public class DveTransition3
    {
        public DveTransitionType3 type;
        public int startFrame;
        public int endFrame;
        public CompositionClip3 backgroundClip;
        public CompositionClip3 foregroundClip;
        public DveTransitionEffect3 effect;
        public float softness;
        public bool invert;
        public bool flipH;
        public bool flipV;
    }
}
