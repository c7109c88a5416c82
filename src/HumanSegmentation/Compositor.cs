/*
 * Runs a selfie segmentation filter over an input texture, then blits the source and its mask
 * through a shader pass into a target render texture. The single scene instance owns the filter
 * and the material, and the static AiBlit works through that instance.
 */
using MediaPipe.Selfie;
using UnityEngine;

namespace HumanSegmentation
{
    public sealed class Compositor : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake and read by the static AiBlit, so only the most recently awakened
        /// Compositor is used.
        /// </summary>
        private static Compositor _instance;
        
        [SerializeField] private ResourceSet _resources;
        [SerializeField] private Shader _shader;

        public static bool isInitialized { set => _isInitialized = value; }
        
        private SegmentationFilter _filter;
        private Material _material;
        
        private static readonly int _sourceTexture = Shader.PropertyToID("_SourceTexture");
        private static readonly int _maskTexture = Shader.PropertyToID("_MaskTexture");
        private static bool _isInitialized;
        
        private void Awake()
        {
            _instance = this;
        }

        private void Start()
        {
            _filter = new SegmentationFilter(_resources);
            _material = new Material(_shader);
        }

        private void OnDestroy()
        {
            _filter.Dispose();
            Destroy(_material);
        }

        /// <summary>
        /// Needs Awake and Start to have run first, because Start creates the filter and material
        /// that this method dereferences. The mask is computed before it is bound, so the material
        /// gets the mask for this same input.
        /// </summary>
        public static void AiBlit(Texture rtIn, RenderTexture rtOut)
        {
            _instance._filter.ProcessImage(rtIn);
            _instance._material.SetTexture(_sourceTexture, rtIn);
            _instance._material.SetTexture(_maskTexture, _instance._filter.MaskTexture);
            // The source is null because both textures come from material properties, and the blit
            // uses pass index 2 of the shader.
            Graphics.Blit(null, rtOut, _instance._material, 2);
        }
    }
}
