/*
 * Plain serializable data for an actor clip. ActorParams3 holds a split flag, a layout and a
 * per-actor array, and each ActorSettings3 groups the base, keyer and color settings. Field
 * initializers give new objects their defaults, such as a body size and fit scale of 1, a green
 * key color, and nested objects that are not null at construction.
 */
using System;
using UnityEngine;

namespace VirtualStudio3.Actor3
{
    /// <summary>
    /// Settings of an actor clip. actorSettings holds one entry per actor (two), indexed by the
    /// actor index of the renderers and the inspector.
    /// </summary>
    [Serializable]
    public class ActorParams3
    {
        public bool split;
        public ActorVideoLayout3 videoLayout;
        /// <summary>
        /// Serializer reads with ObjectCreationHandling.Replace, so a stored array replaces these
        /// two entries instead of being added to them.
        /// </summary>
        public ActorSettings3[] actorSettings = { new ActorSettings3(), new ActorSettings3() };
    }

    [Serializable]
    public class ActorSettings3
    {
        public ActorBaseSettings3 baseSettings = new ActorBaseSettings3();
        public ActorKeyerSettings3 keyerSettings = new ActorKeyerSettings3();
        public ActorColorSettings3 colorSettings = new ActorColorSettings3();
    }

    [Serializable]
    public class ActorBaseSettings3
    {
        public ActorPosition3 actorPosition;
        public float bodySize = 1f;
        public float fitScale = 1f;
        public float fitHorizontal;
        public float fitVertical;
    }

    [Serializable]
    public class ActorKeyerSettings3
    {
        public ActorBackgroundType3 backgroundType;
        public ActorKeyType3 keyType;
        public Color keyColor = Color.green;
        public float keyHue;
        public float background;
        public float foreground;
        public float edgeSoftness;
        public float spillSuppress;
        public EdgeCrop3 edgeCrop = new EdgeCrop3();

        /// <summary>
        /// Copies the values, so the caller's object stays its own.
        /// </summary>
        public void SetEdgeCrop(EdgeCrop3 crop)
        {
            // A null crop throws here; the fields are set one by one, so edgeCrop stays the same
            // object.
            edgeCrop.left = crop.left;
            edgeCrop.right = crop.right;
            edgeCrop.top = crop.top;
            edgeCrop.bottom = crop.bottom;
        }
    }

    [Serializable]
    public class ActorColorSettings3
    {
        public float brightness;
        public float contrast;
        public float saturation;
        public float colorTemperature;
        public float sharpen;
    }

    [Serializable]
    public class EdgeCrop3
    {
        public float left;
        public float right;
        public float top;
        public float bottom;
    }
}
