/*
 * Moves the camera transform toward a target pose: SetSmoothTransform changes only the target and
 * Update damps position, yaw and pitch toward it each frame, while SetCutTransform jumps there and
 * clears the damping velocities. Roll is always set to zero.
 */
using UnityEngine;

namespace VS4
{
    public class LiveMotionAi : MonoBehaviour
    {
        private static LiveMotionAi _instance;

        [SerializeField]
        private Transform _cameraTransform;

        public float smoothPositionTime = 0.3f;
        public float smoothRotationTime = 0.3f;
        /// <summary>
        /// Velocities are carried between frames by SmoothDamp; zeroing them on a cut stops
        /// leftover drift.
        /// </summary>
        static Vector3 velocity = Vector3.zero;
        static Vector3 turnVelocity = Vector3.zero;
        static Vector3 targetPosition;
        static Vector3 targetEulerAngles;

        private void Awake()
        {
            _instance = this;
        }

        public static void SetSmoothTransform(Vector3 position, Quaternion rotation)
        {
            targetPosition = position;
            targetEulerAngles = rotation.eulerAngles;
        }

        public static void SetCutTransform(Vector3 position, Quaternion rotation)
        {
            targetPosition = position;
            targetEulerAngles = rotation.eulerAngles;
            velocity = Vector3.zero;
            turnVelocity = Vector3.zero;
            _instance._cameraTransform.position = targetPosition;
            _instance._cameraTransform.rotation = Quaternion.Euler(targetEulerAngles);
        }

        private void Update()
        {
            _cameraTransform.position =
                Vector3.SmoothDamp(_cameraTransform.position, targetPosition, ref velocity, smoothPositionTime);

            // SmoothDampAngle takes the shorter way round, so turning from 350° to 10° passes
            // through 0°.
            var y = Mathf.SmoothDampAngle(_cameraTransform.eulerAngles.y, targetEulerAngles.y, ref turnVelocity.y,
                smoothRotationTime);
            var x = Mathf.SmoothDampAngle(_cameraTransform.eulerAngles.x, targetEulerAngles.x, ref turnVelocity.x,
                smoothRotationTime);
            _cameraTransform.rotation = Quaternion.Euler(x, y, 0);
        }
    }
}
