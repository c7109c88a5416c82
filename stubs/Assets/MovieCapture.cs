// Stand-in for the AVPro Movie Capture asset (RenderHeads.Media.AVProMovieCapture: CaptureBase, CaptureFromTexture,
// CaptureStats, Utils): writes the frames of its source texture as an MJPEG AVI file into the folder of env
// MOVIE_CAPTURE_FOLDER (default persistentDataPath/Captures).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace RenderHeads.Media.AVProMovieCapture
{
    public partial class CaptureStats
    {
        public int NumEncodedFrames { get; internal set; }
        public int NumDroppedFrames { get; internal set; }
    }

    public partial class CaptureBase : MonoBehaviour
    {
        public static string LastFileSaved { get; private set; }

        /// <summary>Frames per second of the file.</summary>
        public float FrameRate { get; set; } = 30f;
        /// <summary>Real time: frames are taken at FrameRate on the frame clock (missed ones count as dropped); otherwise one per frame.</summary>
        public bool IsRealTime { get; set; } = true;
        public CaptureStats CaptureStats { get; private set; } = new CaptureStats();

        private BinaryWriter _writer;
        private string _path;
        private Texture2D _frame;
        private readonly List<(int offset, int size)> _index = new List<(int, int)>();
        private bool _capturing;
        private float _startTime;

        protected virtual Texture CaptureSource => null;

        public bool IsCapturing() => _capturing;

        public long GetCaptureFileSize() => _writer != null ? _writer.BaseStream.Length : _path != null && File.Exists(_path) ? new FileInfo(_path).Length : 0;

        /// <summary>Creates the capture file for the source's size and writes the AVI header.</summary>
        public bool PrepareCapture()
        {
            if (_writer != null) return true;
            Texture source = CaptureSource;
            if (source == null) return false;
            string folder = Environment.GetEnvironmentVariable("MOVIE_CAPTURE_FOLDER");
            if (string.IsNullOrEmpty(folder)) folder = Path.Combine(Application.persistentDataPath, "Captures");
            Directory.CreateDirectory(folder);
            string name = $"MovieCapture_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}_{source.width}x{source.height}";
            _path = Path.Combine(folder, name + ".avi");
            for (int n = 2; File.Exists(_path); n++) _path = Path.Combine(folder, $"{name}_{n}.avi");
            _frame = new Texture2D(source.width, source.height, TextureFormat.RGBA32, false);
            _index.Clear();
            CaptureStats = new CaptureStats();
            _writer = new BinaryWriter(File.Create(_path));
            WriteHeader(source.width, source.height);
            return true;
        }

        public bool StartCapture()
        {
            if (!PrepareCapture()) return false;
            _capturing = true;
            _startTime = Time.time;
            return true;
        }

        /// <summary>Ends the file (index, sizes) and makes it LastFileSaved.</summary>
        public void StopCapture(bool skipPendingFrames = false, bool ignorePendingFileWrites = false, bool abort = false)
        {
            // All three arguments are ignored here, because frames are encoded and written at once
            // in LateUpdate, so nothing is ever pending; the asset uses skipPendingFrames to drop
            // frames still queued for encoding.
            _capturing = false;
            if (_writer == null) return;
            BinaryWriter b = _writer;
            long idx = b.BaseStream.Position;
            Id("idx1");
            b.Write(_index.Count * 16);
            foreach (var (offset, size) in _index)
            {
                Id("00dc");
                b.Write(0x10);
                b.Write(offset);
                b.Write(size);
            }
            Patch(4, (int)(b.BaseStream.Length - 8));
            Patch(48, _index.Count);
            Patch(140, _index.Count);
            Patch(216, (int)(idx - 220));
            b.Dispose();
            _writer = null;
            LastFileSaved = _path;
        }

        private void LateUpdate()
        {
            if (!_capturing) return;
            int written = CaptureStats.NumEncodedFrames + CaptureStats.NumDroppedFrames;
            // When not real time, one frame is taken per LateUpdate and game time is left alone,
            // whereas the asset also ties the game clock to FrameRate.
            int due = IsRealTime ? (int)((Time.time - _startTime) * FrameRate) + 1 : written + 1;
            if (due <= written) return;
            CaptureStats.NumDroppedFrames += due - written - 1;
            _frame.DrawFrom(CaptureSource);
            byte[] jpg = _frame.EncodeToJPG(90);
            _index.Add(((int)(_writer.BaseStream.Position - 220), jpg.Length));
            Id("00dc");
            _writer.Write(jpg.Length);
            _writer.Write(jpg);
            if (jpg.Length % 2 == 1) _writer.Write((byte)0);
            CaptureStats.NumEncodedFrames++;
        }

        private void OnDestroy()
        {
            if (_writer != null) StopCapture();
        }

        private void Id(string fourCc) => _writer.Write(Encoding.ASCII.GetBytes(fourCc));

        private void Patch(long position, int value)
        {
            _writer.Seek((int)position, SeekOrigin.Begin);
            _writer.Write(value);
        }

        /// <summary>RIFF AVI header with one MJPG video stream; frame counts and sizes are patched at the end.</summary>
        private void WriteHeader(int w, int h)
        {
            BinaryWriter b = _writer;
            Id("RIFF"); b.Write(0); Id("AVI ");
            Id("LIST"); b.Write(192); Id("hdrl");
            Id("avih"); b.Write(56);
            b.Write((int)(1000000 / FrameRate)); b.Write(0); b.Write(0); b.Write(0x10); b.Write(0); b.Write(0); b.Write(1); b.Write(0);
            b.Write(w); b.Write(h); b.Write(new byte[16]);
            Id("LIST"); b.Write(116); Id("strl");
            Id("strh"); b.Write(56); Id("vids"); Id("MJPG");
            b.Write(0); b.Write(0); b.Write(0); b.Write(1000); b.Write((int)(FrameRate * 1000)); b.Write(0); b.Write(0); b.Write(0); b.Write(-1); b.Write(0);
            b.Write((short)0); b.Write((short)0); b.Write((short)w); b.Write((short)h);
            Id("strf"); b.Write(40);
            b.Write(40); b.Write(w); b.Write(h); b.Write((short)1); b.Write((short)24); Id("MJPG"); b.Write(w * h * 3); b.Write(0); b.Write(0); b.Write(0); b.Write(0);
            Id("LIST"); b.Write(0); Id("movi");
        }
    }

    public partial class CaptureFromTexture : CaptureBase
    {
        private Texture _source;

        public void SetSourceTexture(Texture texture) => _source = texture;
        protected override Texture CaptureSource => _source;
    }

    public static partial class Utils
    {
        /// <summary>Stands in for opening the file in the system's default program: prints the path.</summary>
        public static bool OpenInDefaultApp(string path)
        {
            // Nothing is opened, and the result only tells whether the file exists; the asset
            // launches the file in the system's default program.
            Console.Out.WriteLine("OpenInDefaultApp: " + path);
            return File.Exists(path);
        }
    }
}
