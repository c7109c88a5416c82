// Stand-in for the MediaPipe selfie segmentation asset (MediaPipe.Selfie.SegmentationFilter, ResourceSet): instead of
// a neural network, a pixel counts as person when its colour differs from the image's border (backdrop) colour by
// more than the resource set's threshold.
using System;
using UnityEngine;

namespace MediaPipe.Selfie
{
    public partial class ResourceSet : ScriptableObject
    {
        /// <summary>Size of the mask (the model's input size).</summary>
        public int maskWidth = 256;
        public int maskHeight = 256;
        /// <summary>RGB distance (0..441) from the backdrop colour above which a pixel is person.</summary>
        public float threshold = 60f;
    }

    public sealed partial class SegmentationFilter : IDisposable
    {
        private readonly ResourceSet _resources;
        private RenderTexture _mask;

        public SegmentationFilter(ResourceSet resources)
        {
            _resources = resources != null ? resources : ScriptableObject.CreateInstance<ResourceSet>();
            _mask = new RenderTexture(_resources.maskWidth, _resources.maskHeight, 0);
        }

        /// <summary>Person mask of the last processed image: red 1 for person, 0 for backdrop.</summary>
        public Texture MaskTexture => _mask;

        public void ProcessImage(Texture source)
        {
            int w = _mask.width, h = _mask.height;
            var sample = new Color32[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    sample[y * w + x] = source == null ? new Color32(0, 0, 0, 255) : source.Sample((x + 0.5f) / w, (y + 0.5f) / h);
            float r = 0, g = 0, b = 0;
            int n = 0;
            for (int i = 0; i < sample.Length; i++)
            {
                int x = i % w, y = i / w;
                if (x != 0 && y != 0 && x != w - 1 && y != h - 1) continue;
                r += sample[i].r; g += sample[i].g; b += sample[i].b;
                n++;
            }
            r /= n; g /= n; b /= n;
            Color32[] mask = _mask.Pixels;
            for (int i = 0; i < sample.Length; i++)
            {
                float dr = sample[i].r - r, dg = sample[i].g - g, db = sample[i].b - b;
                byte v = dr * dr + dg * dg + db * db > _resources.threshold * _resources.threshold ? (byte)255 : (byte)0;
                mask[i] = new Color32(v, v, v, 255);
            }
        }

        public void Dispose()
        {
            UnityEngine.Object.Destroy(_mask);
            _mask = null;
        }
    }
}
