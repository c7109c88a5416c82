/*
 * Declares enums for actor position, video layout, background type and key type, each numbered
 * from 0.
 */
namespace VirtualStudio3.Actor3 {
    public enum ActorPosition3 {
        Left,
        Center,
        Right
    }

    public enum ActorVideoLayout3 {
        OneUpperBody,
        TwoUpperBody,
        OneFullBody,
        TwoFullBody,
    }

    public enum ActorBackgroundType3 {
        GreenScreen,
        BlueScreen,
    }

    public enum ActorKeyType3 {
        Color,
        Ai,
    }

}
