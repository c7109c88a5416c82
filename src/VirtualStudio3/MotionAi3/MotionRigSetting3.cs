using System;
using UnityEngine;
using VirtualStudio3.Composition3;

namespace VirtualStudio3.MotionAi3
{
    /// <summary>
    /// Crane rig values: dolly position, lift, boom and head angles, and lens.
    /// </summary>
    [Serializable]
    public class MotionRigSetting3
    {
        public float dollyX;
        public float dollyZ;
        public float lift;
        public float boomTurn;
        public float boomTilt;
        public float boomLength;
        public float headTurn;
        public float headTilt;
        public float fieldOfView;
        public float aperture;
        public float focusDistance;

        internal MotionRigSetting3 Copy() => (MotionRigSetting3) MemberwiseClone();

        /// <summary>
        /// Sets the dolly, lift and boom values to those between from and to at t.
        /// </summary>
        public void Lerp(MotionRigSetting3 from, MotionRigSetting3 to, float t)
        {
            boomLength = Mathf.Lerp(from.boomLength, to.boomLength, t);
            dollyX = Mathf.Lerp(from.dollyX, to.dollyX, t);
            dollyZ = Mathf.Lerp(from.dollyZ, to.dollyZ, t);
            lift = Mathf.Lerp(from.lift, to.lift, t);
            // LerpAngle takes the short way round, e.g. 350 to 10 degrees goes through 0 rather
            // than back through 180.
            boomTurn = Mathf.LerpAngle(from.boomTurn, to.boomTurn, t);
            boomTilt = Mathf.LerpAngle(from.boomTilt, to.boomTilt, t);
        }
    }

    /// <summary>
    /// Rig settings at the start and at the end of a sequence part.
    /// </summary>
    [Serializable]
    public class MotionRigSettingGroup3
    {
        public MotionRigSetting3 start;
        public MotionRigSetting3 end;

        /// <summary>
        /// Start and end become separate copies of setting.
        /// </summary>
        public void Initialize(MotionRigSetting3 setting)
        {
            start = setting.Copy();
            end = setting.Copy();
        }
    }

    /// <summary>
    /// Frames of the motion that starts at markerStart.
    /// </summary>
    [Serializable]
    public class MotionSequencePart3
    {
        public CompositionClip3 markerStart;
        public int startFrame;
        public int durationFrames;
    }
}
