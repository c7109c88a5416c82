/*
 * Declares camera view enums for size, direction, alignment, center of interest and motion curve.
 */
namespace VirtualStudio3.MotionAi3 {
    public enum ViewSize3 {
        WideAngleView,
        LargeView,
        FullView,
        MediumView,
        MediumCloseUp,
        CloseUp,
        
    }

    /// <summary>
    /// Straight sits in the middle at 2, with two left members below it and two right members
    /// above.
    /// </summary>
    public enum ViewDirection3 {
        FarLeft,
        MediumLeft,
        Straight,
        MediumRight,
        FarRight
    }

    public enum ViewAlignment3 {
        GoldenRatioLeft,
        Center,
        GoldenRatioRight,
    }

    public enum CenterOfInterest3 {
        Studio,
        Actor1,
        Actor2,
        Display,
        DisplayActor1,
        DisplayActor2,
        DisplayActor12,
    }

    /// <summary>
    /// None is 0 here, while in the other four enums a real choice is the default value.
    /// </summary>
    public enum MotionCurveType3 {
        None,
        SmoothInOut,
        SmoothIn,
        SmoothOut,
        Linear
    }
}
