/*
 * Filters each rendered frame through the material's shader before it reaches the output.
 */
using UnityEngine;

namespace VirtualStudio3.Overlays3 {
    /// <summary>
    /// Lets the effect run in the editor too, not only in play mode.
    /// </summary>
    [ExecuteInEditMode]
    public class OverlaysImageEffect3 : MonoBehaviour {
      public Material material;
      void OnRenderImage(RenderTexture src, RenderTexture dest) {
          Graphics.Blit(src, dest, material);
      }
    }
}
