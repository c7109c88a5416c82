/*
 * Drives one actor's on-screen video quad from the actor parameters of a composition clip. Updates
 * come either through UpdateActorFromClip or from the global doUpdateActors event. In Live mode,
 * each update first replaces the clip with the current project's live actor settings. Unless no
 * clip is set, each update then runs four steps in order: it crops the mesh UVs to this actor's
 * part of the image, sizes for the video layout, pushes keyer and color values into the key and
 * mask materials, and places the fit plane.
 */
using VirtualStudio3.Base3;
using VirtualStudio3.Composition3;
using VirtualStudio3.Project3;
using UnityEngine;

namespace VirtualStudio3.Actor3
{
    public class ActorRenderer3 : MonoBehaviour
    {
        [SerializeField] private UnityEngine.Renderer _image;
        [SerializeField] private GameObject _viewport;
        [SerializeField] private Transform _sizeTransform;
        [SerializeField] private Transform _offsetTransform;
        [SerializeField] private Transform _mainTransform;
        [SerializeField] private Transform _transformPlane;
        [SerializeField] private MeshFilter _imageMesh;
        [SerializeField] private Transform _typeTransform;
        [SerializeField] private GameObject _dummy;

        private CompositionClip3 _clip;
        /// <summary>
        /// Selects this actor's entry in actorSettings and, in split mode, which half of the image
        /// it shows: 0 is the left half and 1 is the right. It must be a valid index into
        /// actorSettings, or every update step that reads it throws.
        /// </summary>
        [SerializeField] private int _actorIndex;

        /// <summary>
        /// Property IDs are looked up once for the type, so each update sets shader values by
        /// integer instead of by name.
        /// </summary>
        private static readonly int _keyColor = Shader.PropertyToID("_KeyColor");
        private static readonly int _keyForeground = Shader.PropertyToID("_KeyForeground");
        private static readonly int _spillSuppress = Shader.PropertyToID("_SpillSuppress");
        private static readonly int _cropLeft = Shader.PropertyToID("_CropLeft");
        private static readonly int _cropRight = Shader.PropertyToID("_CropRight");
        private static readonly int _cropTop = Shader.PropertyToID("_CropTop");
        private static readonly int _cropBottom = Shader.PropertyToID("_CropBottom");
        
        private static readonly int _brightness = Shader.PropertyToID("_Brightness");
        private static readonly int _saturation = Shader.PropertyToID("_Saturation");
        private static readonly int _contrast = Shader.PropertyToID("_Contrast");
        private static readonly int _temperature = Shader.PropertyToID("_Temperature");
        private static readonly int _sharpen = Shader.PropertyToID("_Sharpen");
        
        private static readonly int _edgeSoftness = Shader.PropertyToID("_EdgeSoftness");

        [SerializeField] private Material _keyMaterial;
        [SerializeField] private Material _maskMaterial;

        private void Awake()
        {
            // Hidden at start; nothing in this class shows it again.
            _dummy.SetActive(false);
            // Subscribing here and unsubscribing in OnDestroy keeps the global event from invoking
            // a renderer that has been destroyed.
            ApiEvents3.doUpdateActors.AddListener(UpdateActor);
        }

        private void OnDestroy()
        {
            ApiEvents3.doUpdateActors.RemoveListener(UpdateActor);
        }

        public void UpdateActorFromClip(CompositionClip3 newClip)
        {
            _clip = newClip;
            UpdateActor();
        }
        /// <summary>
        /// The event calls this with no argument, so it reuses the last stored clip. In Live mode
        /// the stored clip is overwritten and stays overwritten for later calls. A null clip skips
        /// every step.
        /// </summary>
        private void UpdateActor()
        {
            if (Api3.applicationMode == ApplicationMode.Live)
            {
                Debug.Log("UpdateActor LiveMode");
                _clip = ProjectSystem3.currentProject.liveSetting.actorSettingsClip;
            }

            if (_clip == null)
                return;
            
            SplitImageMesh();
            ApplyActorType();
            UpdateKeyer();
            ApplyAdjustments();
        }

        /// <summary>
        /// Offsets the fit plane by fitHorizontal and fitVertical on local x and y, scales it
        /// uniformly by fitScale, and scales the body transform separately by bodySize.
        /// </summary>
        private void ApplyAdjustments()
        {
            var baseSettings = _clip.actorParams.actorSettings[_actorIndex].baseSettings;
            _transformPlane.localPosition = new Vector3(baseSettings.fitHorizontal, baseSettings.fitVertical, 0);
            _transformPlane.localScale = Vector3.one*baseSettings.fitScale;
            _sizeTransform.localScale = Vector3.one * baseSettings.bodySize;
        }
        /// <summary>
        /// Full-body layouts, with one or two bodies, keep the type transform at unit scale and at
        /// the origin. Any other layout shrinks it to 0.46 and lifts it by 0.285 along local up.
        /// </summary>
        private void ApplyActorType()
        {
            var videoLayout = _clip.actorParams.videoLayout;
            
            if (videoLayout == ActorVideoLayout3.OneFullBody ||
                videoLayout == ActorVideoLayout3.TwoFullBody)
            {
                _typeTransform.localScale = Vector3.one;
                _typeTransform.localPosition = Vector3.zero;
            }
            else
            {
                _typeTransform.localScale = Vector3.one*0.46f;
                _typeTransform.localPosition = Vector3.up*(0.285f);
            }
        }
        private void UpdateKeyer()
        {
            var keyerSettings = _clip.actorParams.actorSettings[_actorIndex].keyerSettings;
            var colorSettings = _clip.actorParams.actorSettings[_actorIndex].colorSettings;
            
            // Key type is set by name as an int, so the shader receives the enum's numeric value.
            _keyMaterial.SetInt("_KeyType", (int)keyerSettings.keyType);
            
            Debug.Log("<color=green>Update key type: </color>" + keyerSettings.keyType);
            _keyMaterial.SetColor(_keyColor, keyerSettings.keyColor);
            _keyMaterial.SetFloat(_keyForeground, keyerSettings.foreground);
            _keyMaterial.SetFloat(_spillSuppress, keyerSettings.spillSuppress);
            _keyMaterial.SetFloat(_cropLeft, keyerSettings.edgeCrop.left);
            _keyMaterial.SetFloat(_cropRight, keyerSettings.edgeCrop.right);
            // In Live mode the top and bottom crop values go to the opposite shader properties; in
            // other modes they map directly.
            if (Api3.applicationMode == ApplicationMode.Live)
            {
                _keyMaterial.SetFloat(_cropTop, keyerSettings.edgeCrop.bottom);
                _keyMaterial.SetFloat(_cropBottom, keyerSettings.edgeCrop.top);
                
            }
            else
            {
                _keyMaterial.SetFloat(_cropTop, keyerSettings.edgeCrop.top);
                _keyMaterial.SetFloat(_cropBottom, keyerSettings.edgeCrop.bottom);
            }


            _keyMaterial.SetFloat(_brightness, colorSettings.brightness);
            _keyMaterial.SetFloat(_saturation, colorSettings.saturation);
            _keyMaterial.SetFloat(_contrast, colorSettings.contrast);
            _keyMaterial.SetFloat(_temperature, colorSettings.colorTemperature);
            _keyMaterial.SetFloat(_sharpen, colorSettings.sharpen);

            // Edge softness goes to the mask material, not the key material.
            _maskMaterial.SetFloat(_edgeSoftness, keyerSettings.edgeSoftness);
            
            
        }
        /// <summary>
        /// Picks a horizontal UV range and a quad width. Unsplit, it shows u 0 to 1 at x scale
        /// 1.778. Split, index 0 gets u 0 to 0.5 and index 1 gets u 0.5 to 1, each at 0.889, which
        /// is half of 1.778, so a half image keeps the full image's proportions. Any other index in
        /// split mode keeps u 0 to 1 and leaves the scale as it was.
        /// </summary>
        private void SplitImageMesh()
        {
            float minX = 0f;
            float maxX = 1f;

            if (_clip.actorParams.split)
            {
                if (_actorIndex == 0)
                {
                    minX = 0f;
                    maxX = 0.5f;
                    
                    _imageMesh.transform.localScale = new Vector3(0.889f, 1f, 1f);
                }

                if (_actorIndex == 1)
                {
                    minX = 0.5f;
                    maxX = 1f;

                    _imageMesh.transform.localScale = new Vector3(0.889f, 1f, 1f);
                }
                
            }
            else
            {
                minX = 0f;
                maxX = 1f;

                _imageMesh.transform.localScale = new Vector3(1.778f, 1f, 1f);
            }

            // The mesh must have at least four UVs. Entries 0 to 3 become the bottom-left,
            // bottom-right, top-left and top-right corners of the chosen range in UV space.
            var mesh = _imageMesh.mesh;
            var uvs = mesh.uv;
            uvs[0] = new Vector2(minX, 0);
            uvs[1] = new Vector2(maxX, 0);
            uvs[2] = new Vector2(minX, 1);
            uvs[3] = new Vector2(maxX, 1);
            mesh.uv = uvs;
            
            // The second UV channel always spans the whole quad, whatever the split range.
            var uvs2 = new[]
            {
                new Vector2(0f, 0f),
                new Vector2(1f, 0f),
                new Vector2(0f, 1f),
                new Vector2(1f, 1f)
            };
            mesh.uv2 = uvs2;
            
            _imageMesh.mesh = mesh;
        }
    }
}
