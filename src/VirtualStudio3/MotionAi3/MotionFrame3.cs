/*
 * Serializable value struct holding one camera state: position, angles, field of view, aperture
 * and focus distance.
 */
using System;
using UnityEngine;

namespace VirtualStudio3.MotionAi3 {
    [Serializable]
    public struct MotionFrame3 {
        
        public Vector3 cameraPosition;
        public Vector3 cameraAngles;
        public float fieldOfView;
        public float aperture;
        public float focusDistance;
    }
}
