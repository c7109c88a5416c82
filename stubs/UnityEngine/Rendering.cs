// Stand-in for the Unity engine renderer (UnityEngine.Texture, Texture2D, RenderTexture, Material, Shader, Graphics,
// Camera, Renderer, Mesh, WebCamTexture, ScreenCapture): textures hold Color32 pixels (rows bottom-up, as in Unity),
// Blit copies pixels scaled (nearest), image files go through StbImageSharp/StbImageWriteSharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    /// <summary>
    /// Each texture keeps its own pixel array in memory, and Blit, ReadPixels, the webcam and the
    /// screenshot read and write those arrays directly, so no shader or GPU step runs.
    /// Graphics.lastTarget is state shared between files: each Blit sets it and
    /// CaptureScreenshotAsTexture reads it.
    /// </summary>
    public enum TextureFormat { RGBA32 = 4 }
    public enum RenderTextureFormat { ARGB32 = 0 }

    public partial class Texture : Object
    {
        private int _width, _height;
        private Color32[] _pixels;

        public int width => _width;
        public int height => _height;

        /// <summary>The pixels, rows bottom-up, allocated (transparent black) on first use.</summary>
        internal Color32[] Pixels
        {
            get => _pixels != null && _pixels.Length == _width * _height ? _pixels : _pixels = new Color32[_width * _height];
            set => _pixels = value;
        }

        internal void SetSize(int w, int h)
        {
            if (w == _width && h == _height) return;
            _width = Math.Max(1, w);
            _height = Math.Max(1, h);
            _pixels = null;
        }

        /// <summary>Nearest pixel at texture coordinates (0..1, bottom-left origin), clamped.</summary>
        internal Color32 Sample(float u, float v)
        {
            int x = Math.Clamp((int)(u * _width), 0, _width - 1), y = Math.Clamp((int)(v * _height), 0, _height - 1);
            return Pixels[y * _width + x];
        }

        /// <summary>Fills this texture with src scaled (nearest); a mask multiplies the alpha by its red.</summary>
        internal void DrawFrom(Texture src, Texture mask = null)
        {
            var result = new Color32[_width * _height];
            bool hasSrc = src != null, hasMask = mask != null;
            for (int y = 0; y < _height; y++)
                for (int x = 0; x < _width; x++)
                {
                    float u = (x + 0.5f) / _width, v = (y + 0.5f) / _height;
                    Color32 c = hasSrc ? src.Sample(u, v) : new Color32(0, 0, 0, 0);
                    if (hasMask) c.a = (byte)(c.a * mask.Sample(u, v).r / 255);
                    result[y * _width + x] = c;
                }
            _pixels = result;
        }

        /// <summary>Image bytes (RGBA, rows top-down) of the pixels, for the encoders.</summary>
        internal byte[] ToRgbaTopDown()
        {
            var data = new byte[_width * _height * 4];
            Color32[] px = Pixels;
            for (int y = 0; y < _height; y++)
                for (int x = 0; x < _width; x++)
                {
                    Color32 c = px[(_height - 1 - y) * _width + x];
                    int i = (y * _width + x) * 4;
                    data[i] = c.r; data[i + 1] = c.g; data[i + 2] = c.b; data[i + 3] = c.a;
                }
            return data;
        }

        internal void FromRgbaTopDown(byte[] data, int w, int h)
        {
            SetSize(w, h);
            Color32[] px = Pixels;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int i = (y * w + x) * 4;
                    px[(h - 1 - y) * w + x] = new Color32(data[i], data[i + 1], data[i + 2], data[i + 3]);
                }
        }
    }

    public partial class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat = TextureFormat.RGBA32, bool mipChain = true) => SetSize(width, height);

        /// <summary>Decodes a PNG/JPG file's bytes; the texture takes the image's size.</summary>
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            try
            {
                ImageResult img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                FromRgbaTopDown(img.Data, img.Width, img.Height);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public byte[] EncodeToPNG()
        {
            using var ms = new MemoryStream();
            new ImageWriter().WritePng(ToRgbaTopDown(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }

        public byte[] EncodeToJPG(int quality = 75)
        {
            using var ms = new MemoryStream();
            new ImageWriter().WriteJpg(ToRgbaTopDown(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
            return ms.ToArray();
        }

        /// <summary>Copies the source rectangle of RenderTexture.active into this texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            RenderTexture src = RenderTexture.active;
            // With no active render texture nothing is copied here, unlike Unity, which then reads
            // from the screen.
            if (src == null) return;
            Color32[] from = src.Pixels, to = Pixels;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (sx < 0 || sy < 0 || sx >= src.width || sy >= src.height || dx < 0 || dy < 0 || dx >= width || dy >= height) continue;
                    to[dy * width + dx] = from[sy * src.width + sx];
                }
        }

        /// <summary>Uploads the pixels to the GPU in the engine; here Blit reads the pixels themselves, so nothing is left to do.</summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        public Color32[] GetPixels32() => (Color32[])Pixels.Clone();
        public void SetPixels32(Color32[] colors) => Pixels = (Color32[])colors.Clone();
    }

    public partial class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.ARGB32) => SetSize(width, height);
    }

    public partial class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

        /// <summary>Same id for the same name, for the whole run.</summary>
        public static int PropertyToID(string name)
        {
            lock (_ids)
            {
                if (!_ids.TryGetValue(name, out int id)) _ids[name] = id = _ids.Count + 1;
                return id;
            }
        }

        public static Shader Find(string name)
        {
            // Any name gives a shader here, unlike Unity's Shader.Find, which returns null when no
            // shader has that name.
            if (!_shaders.TryGetValue(name, out Shader s) || s == null) _shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public partial class Material : Object
    {
        private readonly Dictionary<int, object> _values = new Dictionary<int, object>();
        private readonly List<int> _textureOrder = new List<int>();

        public Material(Shader shader) => name = shader == null ? "" : shader.name;

        public void SetFloat(int id, float value) => _values[id] = value;
        public void SetInt(int id, int value) => _values[id] = value;
        public void SetInt(string name, int value) => SetInt(Shader.PropertyToID(name), value);
        public void SetColor(int id, Color value) => _values[id] = value;
        public void SetTexture(int id, Texture value)
        {
            _values[id] = value;
            if (!_textureOrder.Contains(id)) _textureOrder.Add(id);
        }

        public float GetFloat(string name) => _values.TryGetValue(Shader.PropertyToID(name), out object v) ? Convert.ToSingle(v) : 0f;
        public int GetInt(string name) => _values.TryGetValue(Shader.PropertyToID(name), out object v) ? Convert.ToInt32(v) : 0;
        public Texture GetTexture(int id) => _values.TryGetValue(id, out object v) ? v as Texture : null;
        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));

        /// <summary>The first texture that was set on this material and is still set.</summary>
        internal Texture FirstTexture => _textureOrder.Select(GetTexture).FirstOrDefault(t => t != null);
    }

    public static partial class Graphics
    {
        private static readonly int _mainTex = Shader.PropertyToID("_MainTex");
        private static readonly int _sourceTexture = Shader.PropertyToID("_SourceTexture");
        private static readonly int _maskTexture = Shader.PropertyToID("_MaskTexture");

        /// <summary>The render texture drawn last (what the screen stand-in shows).</summary>
        internal static RenderTexture lastTarget;

        public static void Blit(Texture source, RenderTexture dest) => Blit(source, dest, null, -1);
        public static void Blit(Texture source, RenderTexture dest, Material mat) => Blit(source, dest, mat, -1);

        /// <summary>
        /// Copies the source (or, with no source, the material's _SourceTexture, else its first texture) scaled
        /// into dest; a material with _MaskTexture multiplies the alpha by the mask's red.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
            // A null dest draws nothing here, unlike Unity, which then blits to the screen; the
            // pass argument and the material's shader are also ignored, so a material changes the
            // result only through the textures it holds.
            if (dest == null) return;
            if (mat != null && source != null) mat.SetTexture(_mainTex, source);
            Texture src = source;
            if (src == null && mat != null) src = mat.GetTexture(_sourceTexture) != null ? mat.GetTexture(_sourceTexture) : mat.FirstTexture;
            Texture mask = mat == null ? null : mat.GetTexture(_maskTexture);
            dest.DrawFrom(src, mask);
            lastTarget = dest;
        }
    }

    public partial class Camera : Behaviour
    {
        /// <summary>
        /// This camera never renders, unlike Unity's, which draws the scene into targetTexture each
        /// frame; the texture only shows what else is drawn into it.
        /// </summary>
        public float fieldOfView { get; set; } = 60f;
        public RenderTexture targetTexture { get; set; }
    }

    /// <summary>The engine's unit quad in the XY plane: uv and uv2 of the corners bottom-left, bottom-right, top-left, top-right.</summary>
    public partial class Mesh : Object
    {
        /// <summary>
        /// A new mesh is already a four-corner quad here, unlike Unity, where a new Mesh has no
        /// vertices and empty uv arrays.
        /// </summary>
        private static Vector2[] Corners => new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
        private Vector2[] _uv = Corners, _uv2 = Corners;

        public Vector2[] uv { get => (Vector2[])_uv.Clone(); set => _uv = (Vector2[])value.Clone(); }
        public Vector2[] uv2 { get => (Vector2[])_uv2.Clone(); set => _uv2 = (Vector2[])value.Clone(); }
    }

    public partial class MeshFilter : Component
    {
        private Mesh _mesh;

        /// <summary>This filter's own quad, made on the first read.</summary>
        public Mesh mesh { get => _mesh != null ? _mesh : _mesh = new Mesh(); set => _mesh = value; }
    }

    public partial class Renderer : Component
    {
        public Material material { get; set; }

        /// <summary>World axis-aligned box of the unit quad (XY plane) under this transform.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                foreach (Vector3 corner in new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) })
                {
                    Vector3 p = transform.TransformPoint(corner);
                    min = Vector3.Min(min, p);
                    max = Vector3.Max(max, p);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public partial class MeshRenderer : Renderer { }

    public partial struct WebCamDevice
    {
        public string name { get; internal set; }
    }

    /// <summary>
    /// A webcam: devices come from env UNITY_WEBCAMS ("Name" or "Name=image file", comma-separated; default one
    /// "Stand-in Camera"). A playing device shows its image file scaled, or a figure in front of a green backdrop.
    /// </summary>
    public partial class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices => Sources().Select(s => new WebCamDevice { name = s.Key }).ToArray();

        public string deviceName { get; set; }
        public int requestedWidth { get; set; }
        public int requestedHeight { get; set; }
        public bool isPlaying { get; private set; }

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            this.deviceName = deviceName;
            this.requestedWidth = requestedWidth;
            this.requestedHeight = requestedHeight;
            SetSize(16, 16);
        }

        private static Dictionary<string, string> Sources()
        {
            var sources = new Dictionary<string, string>();
            string env = Environment.GetEnvironmentVariable("UNITY_WEBCAMS");
            foreach (string entry in (string.IsNullOrEmpty(env) ? "Stand-in Camera" : env).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                int eq = entry.IndexOf('=');
                sources[eq < 0 ? entry : entry.Substring(0, eq)] = eq < 0 ? null : entry.Substring(eq + 1);
            }
            return sources;
        }

        public void Play()
        {
            Dictionary<string, string> sources = Sources();
            string name = string.IsNullOrEmpty(deviceName) ? sources.Keys.FirstOrDefault() : deviceName;
            if (name == null || !sources.TryGetValue(name, out string file))
            {
                Debug.LogError("Could not start the webcam device: " + deviceName);
                return;
            }
            SetSize(requestedWidth, requestedHeight);
            var image = new Texture2D(2, 2);
            // The image is drawn once at Play and never refreshed, unlike a Unity webcam, whose
            // frames keep updating while it plays.
            if (file != null && File.Exists(file) && image.LoadImage(File.ReadAllBytes(file)))
            {
                DrawFrom(image);
            }
            else
            {
                Color32[] px = Pixels;
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        float dx = (x - width * 0.5f) / (width * 0.15f), dy = (y - height * 0.4f) / (height * 0.4f);
                        px[y * width + x] = dx * dx + dy * dy < 1 ? new Color32(200, 150, 120, 255) : new Color32(0, 177, 64, 255);
                    }
            }
            isPlaying = true;
        }

        public void Stop() => isPlaying = false;
        protected override void OnObjectDestroyed() => isPlaying = false;
    }

    public static partial class ScreenCapture
    {
        /// <summary>A Screen-sized texture of what the screen shows: the render texture drawn last.</summary>
        public static Texture2D CaptureScreenshotAsTexture()
        {
            var tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGBA32, false);
            if (Graphics.lastTarget != null) tex.DrawFrom(Graphics.lastTarget);
            return tex;
        }
    }
}
