/*
 * Declares a transition type enum and a transition effect enum, both starting with None at 0.
 */
namespace VirtualStudio3.Dve3 {
    
    public enum DveTransitionType3 {
        None,
        Start,
        End,
        Cross
    }
    
    /// <summary>
    /// Effects run from Crossfade at 1 to Smoke at 24; reordering members changes any integer value
    /// saved for an effect.
    /// </summary>
    public enum DveTransitionEffect3 {
        None,
        Crossfade,
        Circle,
        Square,
        WipeHorizontal,
        WipeVertical,
        WipeDiagonal,
        SplitHorizontal,
        SplitVertical,
        SquareCorners,
        Radial,
        PingPongHorizontal,
        PingPongVertical,
        CombHorizontal,
        CombVertical,
        ZigZagHorizontal,
        ZigZagVertical,
        Pixels,
        Ice,
        NoiseCoarse,
        NoiseFine,
        Matrix,
        Water,
        Swirl,
        Smoke
    }
}
