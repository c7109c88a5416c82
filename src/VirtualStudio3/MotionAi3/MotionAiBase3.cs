/*
 * Shared easing curves that MotionSequence3 evaluates on a part's 0..1 progress to set how far the
 * rig has moved from its start setting toward its end setting.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VirtualStudio3.MotionAi3
{
    /// <summary>
    /// None and Linear map to the same linear curve; SmoothIn starts flat and ends with slope 2,
    /// SmoothOut is the reverse.
    /// </summary>
    public abstract class MotionAiBase3
    {
        /// <summary>
        /// Easing curves on 0..1 (time and value) per curve type.
        /// </summary>
        public static readonly Dictionary<MotionCurveType3, AnimationCurve> motionCurves = new Dictionary<MotionCurveType3, AnimationCurve>
        {
            { MotionCurveType3.None, AnimationCurve.Linear(0, 0, 1, 1) },
            { MotionCurveType3.Linear, AnimationCurve.Linear(0, 0, 1, 1) },
            { MotionCurveType3.SmoothInOut, AnimationCurve.EaseInOut(0, 0, 1, 1) },
            { MotionCurveType3.SmoothIn, new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 2, 0)) },
            { MotionCurveType3.SmoothOut, new AnimationCurve(new Keyframe(0, 0, 0, 2), new Keyframe(1, 1, 0, 0)) }
        };
    }
}
