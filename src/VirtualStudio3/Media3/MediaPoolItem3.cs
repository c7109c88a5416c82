using System;
using UnityEngine;
using VirtualStudio3.Composition3;

namespace VirtualStudio3.Media3
{
    /// <summary>
    /// One imported file of the project's media pool. The icon is loaded from the icons folder and
    /// never written to JSON.
    /// </summary>
    [Serializable]
    public class MediaPoolItem3
    {
        public string uid;
        public string customName;
        public string fileName;
        public MediaType3 type;
        [NonSerialized] public Texture2D icon;
        public int inFrame;
        public int outFrame;
        public int durationFrames;
        public bool isSelected;
    }
}
