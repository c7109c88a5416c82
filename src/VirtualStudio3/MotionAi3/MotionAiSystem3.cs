/*
 * Computes camera rig settings that frame a chosen target quad and pushes settings to the rig,
 * then on to preview or live camera output. ComputeRigSetting picks a target by center of interest
 * and view size. It places a helper transform in front of the target at the distance where the
 * quad's height fills the camera's vertical field of view, and shifts it sideways for golden-ratio
 * alignment. It then writes that into the rig and reads the rig back into a settings object. The
 * static methods go through one instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using VirtualStudio3.Composition3;
using VS4;

namespace VirtualStudio3.MotionAi3
{
    public class MotionAiSystem3 : MonoBehaviour
    {
        /// <summary>
        /// Boom turn in degrees per view direction: left directions are positive (15, 30) and right
        /// directions negative. A direction missing here makes ApplyToRig throw
        /// KeyNotFoundException.
        /// </summary>
        static MotionAiSystem3()
        {
            _directions = new Dictionary<ViewDirection3, float>
            {
                {ViewDirection3.Straight, 0},
                {ViewDirection3.MediumLeft, 15},
                {ViewDirection3.MediumRight, -15},
                {ViewDirection3.FarLeft, 30},
                {ViewDirection3.FarRight, -30},
            };
        }

        /// <summary>
        /// Set by Awake and cleared in OnDestroy; the static methods dereference it, so they need a
        /// live component.
        /// </summary>
        private static MotionAiSystem3 _instance;

        /// <summary>
        /// Indexed by the integer value of centerOfInterest; each element's targets array is
        /// indexed by the integer value of viewSize.
        /// </summary>
        public MotionViewTarget3[] viewTargets;

        [SerializeField] private Camera _camera;
        [SerializeField] private MotionAiRig3 _motionAiRig;

        private Renderer _quadRenderer;
        private Transform _cameraTransform;
        private Transform _cameraHelperTransform;
        private Transform _targetTransform;

        public static Dictionary<ViewDirection3, float> _directions;
        public static Camera camera => _instance._camera;

        private void Awake()
        {
            _instance = this;
            _cameraHelperTransform = new GameObject("Helper").transform;
        }

        private void OnDestroy()
        {
            _instance = null;
        }

        private void Start()
        {
            _cameraTransform = _camera.transform;
            _cameraTransform.parent = transform;
        }

        public static MotionRigSetting3 ComputeRigSetting(MotionAiParams3 motionAiParams)
        {
            return _instance.i_ComputeRigSetting(motionAiParams);
        }

        private MotionRigSetting3 i_ComputeRigSetting(MotionAiParams3 motionAiParams)
        {
            var rigSetting = new MotionRigSetting3();
            var viewTargetIndex = (int)motionAiParams.viewSetting.centerOfInterest;

            // Only an empty slot falls back to the default setting; the index itself must be
            // inside the array.
            if (viewTargets[viewTargetIndex] == null)
            {
                return rigSetting;
            }

            var viewSize = motionAiParams.viewSetting.viewSize;
            _quadRenderer = viewTargets[viewTargetIndex].targets[(int)viewSize].GetComponent<Renderer>();
            _targetTransform = viewTargets[viewTargetIndex].targets[(int)viewSize].transform;
            // The order matters: ApplyToRig reads the helper placed here, and ApplyRigToSettings
            // reads the rig after it is written. The settings therefore carry the rig's readback,
            // for example a turn of -15 returned as 345.
            PositionCameraForQuad(motionAiParams);

            ApplyToRig(motionAiParams);

            ApplyRigToSettings(rigSetting);


            return rigSetting;
        }

        private void ApplyRigToSettings(MotionRigSetting3 rigSetting)
        {
            rigSetting.dollyX = _motionAiRig.dollyX;
            rigSetting.dollyZ = _motionAiRig.dollyZ;
            rigSetting.lift = _motionAiRig.lift;
            rigSetting.boomTurn = _motionAiRig.turn;
            rigSetting.boomTilt = _motionAiRig.tilt;
            rigSetting.boomLength = _motionAiRig.boomLength;
            // Head angles and aperture are zeroed and the field of view is fixed at 35, whatever
            // the camera's own field of view.
            rigSetting.headTilt = 0;
            rigSetting.headTurn = 0;
            rigSetting.aperture = 0;
            rigSetting.fieldOfView = 35;
            // The focus is on the target, at the computed boom length.
            rigSetting.focusDistance = rigSetting.boomLength;
        }

        private void ApplyToRig(MotionAiParams3 motionAiParams)
        {
            // Example: with the target at z 10 and the helper at z 6, dollyZ becomes 10 and
            // boomLength 4, so the boom reaches back from the dolly to the helper's depth. Tilt is
            // not set here and keeps its previous value.
            _motionAiRig.dollyX = _cameraHelperTransform.position.x;
            _motionAiRig.dollyZ = _targetTransform.position.z;

            _motionAiRig.lift = _cameraHelperTransform.position.y;
            var deltaZ = (_targetTransform.position.z
                          - _cameraHelperTransform.position.z);
            _motionAiRig.boomLength = deltaZ;
            _motionAiRig.turn = _directions[motionAiParams.viewSetting.viewDirection];
        }

        private void PositionCameraForQuad(MotionAiParams3 motionAiParams)
        {
            // The helper is made in Awake, so callers that run before Start are positioned too;
            // without it positioning is skipped.
            if (_cameraHelperTransform == null)
            {
                return;
            }

            // width is half the quad's width and is used only for the alignment shift.
            var bounds = _quadRenderer.bounds;
            var height = bounds.size.y;
            var width = bounds.size.x / 2;

            const float deg2Rad = 1f / 360 * 2 * Mathf.PI;
            // deg2Rad equals pi/180, and distance = height / (2 tan(fov/2)). A quad 2 high at a 60
            // degree field of view gives 2 / (2 × 0.577) ≈ 1.73.
            var distance = (height / (2f * Mathf.Tan(0.5f * _camera.fieldOfView * deg2Rad)));

            var position = _targetTransform.position;
            _cameraHelperTransform.position = new Vector3(position.x,
                position.y, position.z - distance);


            var phi = 0.5f * (1 + Mathf.Sqrt(5));
            // phi ≈ 1.618, so the shift is about -0.382 × width. A quad 4 wide gives a half width
            // of 2 and a shift of ≈ -0.764. GoldenRatioRight keeps that sign, GoldenRatioLeft
            // flips it to +0.764, and any other alignment uses 0.
            var horizontalShift = width / phi - width;

            switch (motionAiParams.viewSetting.viewAlignment)
            {
                case ViewAlignment3.GoldenRatioRight:
                {
                    horizontalShift = +horizontalShift;
                    break;
                }
                case ViewAlignment3.GoldenRatioLeft:
                {
                    horizontalShift = -horizontalShift;
                    break;
                }
                default:
                {
                    horizontalShift = 0;
                    break;
                }
            }


            // World space, so the shift runs along world X whatever the helper's rotation.
            _cameraHelperTransform.Translate(new Vector3(horizontalShift, 0, 0), Space.World);
        }


        /// <summary>
        /// Returns the offset settings without touching the camera.
        /// </summary>
        public static MotionRigSetting3 GetMotionRig(CompositionClip3 clip)
        {
            var p = ComputeRigSetting(clip.motionAiParams);
            ApplyViewOffsetToRig(p, clip.motionAiParams);
            return p;
        }

        public static void ApplyMotionCameraToSelectedMarker(CompositionClip3 clip, int index)
        {
            var p = ComputeRigSetting(clip.motionAiParams);
            ApplyViewOffsetToRig(p, clip.motionAiParams);
            ApplyRigSettingsToCamera(p, index);
        }

        /// <summary>
        /// Offsets add to dollyX, lift, boomLength and boomTurn, but replace boomTilt: lineOfSight
        /// 1.5 gives a tilt of 15 whatever was computed. dollyZ is left as it is.
        /// </summary>
        private static void ApplyViewOffsetToRig(MotionRigSetting3 rigSetting, MotionAiParams3 motionAiParams)
        {
            rigSetting.dollyX += motionAiParams.viewOffset.horizontal;
            rigSetting.lift += motionAiParams.viewOffset.height;
            rigSetting.boomLength += motionAiParams.viewOffset.distance;
            rigSetting.boomTurn += motionAiParams.viewOffset.direction * 10;
            rigSetting.boomTilt = motionAiParams.viewOffset.lineOfSight * 10;
        }


        /// <summary>
        /// Writes the rig, then sends the head pose to the smooth output and to preview camera
        /// index. The preview uses the camera's current field of view, not the setting's.
        /// </summary>
        public static void ApplyRigSettingsToCamera(MotionRigSetting3 rigSetting, int index)
        {
            _instance._motionAiRig.dollyX = rigSetting.dollyX;
            _instance._motionAiRig.dollyZ = rigSetting.dollyZ;
            _instance._motionAiRig.lift = rigSetting.lift;
            _instance._motionAiRig.turn = rigSetting.boomTurn;
            _instance._motionAiRig.tilt = rigSetting.boomTilt;
            _instance._motionAiRig.boomLength = rigSetting.boomLength;

            SmoothApplyRigSettingsToCamera(rigSetting);
            LivePreviewCameras4.UpdatePreviewCamera(_instance._motionAiRig.headPosition,
                _instance._motionAiRig.headRotation,
                camera.fieldOfView, index);
        }

        public static void SmoothApplyRigSettingsToCamera(MotionRigSetting3 rigSetting)
        {
            _instance._motionAiRig.dollyX = rigSetting.dollyX;
            _instance._motionAiRig.dollyZ = rigSetting.dollyZ;
            _instance._motionAiRig.lift = rigSetting.lift;
            _instance._motionAiRig.turn = rigSetting.boomTurn;
            _instance._motionAiRig.tilt = rigSetting.boomTilt;
            _instance._motionAiRig.boomLength = rigSetting.boomLength;

            LiveMotionAi.SetSmoothTransform(_instance._motionAiRig.headPosition, _instance._motionAiRig.headRotation);
        }

        /// <summary>
        /// Same rig writes as the smooth variant, but the pose goes to the cut output.
        /// </summary>
        public static void CutApplyRigSettingsToCamera(MotionRigSetting3 rigSetting)
        {
            _instance._motionAiRig.dollyX = rigSetting.dollyX;
            _instance._motionAiRig.dollyZ = rigSetting.dollyZ;
            _instance._motionAiRig.lift = rigSetting.lift;
            _instance._motionAiRig.turn = rigSetting.boomTurn;
            _instance._motionAiRig.tilt = rigSetting.boomTilt;
            _instance._motionAiRig.boomLength = rigSetting.boomLength;

            LiveMotionAi.SetCutTransform(_instance._motionAiRig.headPosition, _instance._motionAiRig.headRotation);
        }
    }
}
