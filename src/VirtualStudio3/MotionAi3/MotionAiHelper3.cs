using UnityEngine;

namespace VirtualStudio3.MotionAi3
{
    /// <summary>
    /// Converts rig settings into a camera pose by replaying the crane's chain of moves on one
    /// shared scene transform.
    /// </summary>
    public class MotionAiHelper3 : MonoBehaviour
    {
        private static Transform _helper;

        private void Awake()
        {
            _helper = new GameObject("_motionAiHelper").transform;
        }

        /// <summary>
        /// Requires Awake to have run first, since the helper transform is created there; the
        /// shared helper makes this method non-reentrant.
        /// </summary>
        public static MotionFrame3 ConvertRigToMotionFrame(MotionRigSetting3 rigSetting)
        {
            _helper.rotation = Quaternion.identity;
            _helper.position = new Vector3(rigSetting.dollyX, 0, rigSetting.dollyZ);

            _helper.Translate(Vector3.up * rigSetting.lift, Space.World);
            _helper.Rotate(Vector3.up * rigSetting.boomTurn, Space.World);
            _helper.Rotate(Vector3.right * rigSetting.boomTilt, Space.Self);

            // Local-space translate, so the boom extends backwards along the direction set by the
            // preceding turn and tilt.
            _helper.Translate(Vector3.back * rigSetting.boomLength);

            // Head turn and tilt come after the boom move, so they rotate the camera in place
            // without moving it; the tilts turn about the turned crane's and camera's own axes.
            _helper.Rotate(Vector3.up * rigSetting.headTurn, Space.World);
            _helper.Rotate(Vector3.right * rigSetting.headTilt, Space.Self);

            return new MotionFrame3()
            {
                cameraPosition = _helper.position,
                cameraAngles = _helper.eulerAngles,
                fieldOfView = rigSetting.fieldOfView,
                aperture = rigSetting.aperture,
                focusDistance = rigSetting.focusDistance
            };
        }
    }
}
