/*
 * Camera crane built from a chain of transforms. Each property reads or writes one axis of one
 * transform and keeps that transform's other axes. The dolly position is in world space. Lift,
 * turn, tilt and boom are local to each transform's parent. headPosition and headRotation read the
 * head transform's world pose, which callers use as the camera pose. Update draws dolly-to-lift
 * and lift-to-head lines for debugging.
 */
using UnityEngine;

namespace VirtualStudio3.MotionAi3
{
    public class MotionAiRig3 : MonoBehaviour
    {
        [SerializeField] private Transform _dollyTransform;
        [SerializeField] private Transform _liftTransform;
        [SerializeField] private Transform _turnTransform;
        [SerializeField] private Transform _tiltTransform;
        [SerializeField] private Transform _boomTransform;
        [SerializeField] private Transform _headTransform;

        public float dollyX
        {
            get => _dollyTransform.position.x;
            set
            {
                // Transform.position returns a copy, so the value is changed on the copy and then
                // written back.
                var pos = _dollyTransform.position;
                pos.x = value;
                _dollyTransform.position = pos;
            }
        }

        public float dollyZ
        {
            get => _dollyTransform.position.z;
            set
            {
                var pos = _dollyTransform.position;
                pos.z = value;
                _dollyTransform.position = pos;
            }
        }

        public float lift
        {
            get => _liftTransform.localPosition.y;
            set
            {
                var pos = _liftTransform.localPosition;
                pos.y = value;
                _liftTransform.localPosition = pos;
            }
        }

        public float turn
        {
            // Unity returns local Euler angles normalized to 0..360, so a turn set to -15 reads
            // back as 345.
            get => _turnTransform.localEulerAngles.y;
            set
            {
                var rot = _turnTransform.localEulerAngles;
                rot.y = value;
                _turnTransform.localEulerAngles = rot;
            }
        }

        public float tilt
        {
            get => _tiltTransform.localEulerAngles.x;
            set
            {
                var rot = _tiltTransform.localEulerAngles;
                rot.x = value;
                _tiltTransform.localEulerAngles = rot;
            }
        }

        public float boomLength
        {
            // The boom runs along local -Z. A local z of -3 therefore reads as a length of 3, and
            // the setter writes -value.
            get => -_boomTransform.localPosition.z;
            set
            {
                // Set in local space, so the length is absolute and runs along the turned and
                // tilted boom, whatever the parents' rotation.
                _boomTransform.localPosition = Vector3.back * value;
            }
        }

        public Vector3 headPosition => _headTransform.position;
        public Quaternion headRotation => _headTransform.rotation;

        private void Update()
        {
            Debug.DrawLine(_dollyTransform.position, _liftTransform.position, Color.yellow);
            Debug.DrawLine(_liftTransform.position, _headTransform.position, Color.yellow);
        }
    }
}
