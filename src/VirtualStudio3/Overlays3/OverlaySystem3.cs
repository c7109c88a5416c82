using UnityEngine;

namespace VirtualStudio3.Overlays3
{
    /// <summary>
    /// Holds the overlay material whose texture is laid over the output image.
    /// </summary>
    public class OverlaySystem3 : MonoBehaviour
    {
        private static OverlaySystem3 _instance;

        private static readonly int _overlayTexture = Shader.PropertyToID("_OverlayTexture");

        [SerializeField] private Material _overlayMaterial;

        private void Awake()
        {
            _instance = this;
        }

        private void OnDestroy()
        {
            _instance = null;
        }

        /// <summary>
        /// Removes the overlay image, so nothing is laid over the output.
        /// </summary>
        public static void Clear()
        {
            _instance._overlayMaterial.SetTexture(_overlayTexture, null);
        }
    }
}
