using UnityEngine;
using NdiEX;
using RenderHeads.Media.AVProLiveCamera;
using Unity.Profiling;
using UnityEngine.Rendering;

namespace VS4.VideoIn {
    /// <summary>
    /// None is 0, so an unset target reads as None.
    /// </summary>
    public enum VideoInputTarget {
        None,
        Actor,
        Display,
        Overlay
    }
}
