/*
 * Serializable record of a media pool's total size in gigabytes and its items; the list starts
 * empty, not null.
 */
using System;
using System.Collections.Generic;

namespace VirtualStudio3.Media3
{
    [Serializable]
    public class MediaPoolInfo3
    {
        public float mediaGigaBytes;
        public List<MediaPoolItem3> mediaItems = new List<MediaPoolItem3>();
    }
}
