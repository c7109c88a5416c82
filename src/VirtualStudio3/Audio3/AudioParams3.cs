/*
 * Serializable audio settings kept on clips: actor clips carry volume, compressor, three-band EQ
 * and a sync delay in frames; media clips carry only volume and delay.
 */
using System;

namespace VirtualStudio3.Audio3
{
    [Serializable]
    public class ActorAudioParams3
    {
        public float volume = 1f;
        public float compressorThreshold;
        public float compressorMakeUpGain;
        public float eqLow;
        public float eqMid;
        public float eqHigh;
        public int syncDelayFrames;
    }

    [Serializable]
    public class MediaAudioParams3
    {
        public float volume = 1f;
        public int syncDelayFrames;
    }
}
