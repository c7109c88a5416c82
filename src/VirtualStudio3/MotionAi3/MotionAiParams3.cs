using System;

namespace VirtualStudio3.MotionAi3
{
    /// <summary>
    /// View of a marker clip: what to frame, an offset from that framing and the motion around it.
    /// </summary>
    [Serializable]
    public class MotionAiParams3
    {
        public ViewSetting3 viewSetting = new ViewSetting3();
        public ViewOffset3 viewOffset = new ViewOffset3();
        public MotionAiSetting3 motionAi = new MotionAiSetting3();
        public MotionCurveType3 motionCurveType;
    }

    /// <summary>
    /// Starts as the Studio preset of Api3.Set_MarkerClip_ViewSetting_CenterOfInterest.
    /// </summary>
    [Serializable]
    public class ViewSetting3
    {
        public CenterOfInterest3 centerOfInterest = CenterOfInterest3.Studio;
        public ViewSize3 viewSize = ViewSize3.LargeView;
        public ViewDirection3 viewDirection = ViewDirection3.Straight;
        public ViewAlignment3 viewAlignment = ViewAlignment3.Center;
    }

    [Serializable]
    public class ViewOffset3
    {
        public float horizontal;
        public float height;
        public float distance;
        public float direction;
        public float lineOfSight;
    }

    [Serializable]
    public class MotionAiSetting3
    {
        public int variant;
        public float strength;
        public float stress;
        public float speed;
    }
}
