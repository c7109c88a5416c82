using System;
using System.IO;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VirtualStudio3.Project3;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test's world: its own data folder and project folder, a fresh engine, the console captured.
/// Scenes start through the host's own code, as the program does.
/// </summary>
public sealed class Sandbox : IDisposable
{
    public readonly string root;
    public readonly string data;
    public readonly string project;
    private readonly StringWriter _log = new StringWriter();
    private readonly TextWriter _console = Console.Out;
    private string _volumes;

    public Sandbox()
    {
        root = Path.Combine(Path.GetTempPath(), "vs-tests", Guid.NewGuid().ToString("N"));
        data = Directory.CreateDirectory(Path.Combine(root, "data")).FullName;
        project = Directory.CreateDirectory(Path.Combine(root, "Project")).FullName;
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
        EngineHost.Reset();
        Console.SetOut(_log);
    }

    public string Log => _log.ToString();

    public void Start(string scene, string folder = null) => HostProgram.Start(scene, folder ?? project);

    /// <summary>The live scene past its start-up: the start sweep (~4 s), the first move to view 0 (2 s), settled.</summary>
    public void StartLive()
    {
        Start("live");
        Run("frames 460");
    }

    /// <summary>Runs host commands, one a line, as typed into the program.</summary>
    public void Run(params string[] commands)
    {
        foreach (string command in commands)
            HostProgram.Execute(command);
    }

    public static T Find<T>(string name) where T : Component
    {
        foreach (GameObject go in EngineHost.Objects)
            if (go.name == name && go.GetComponent<T>() != null)
                return go.GetComponent<T>();
        return null;
    }

    /// <summary>The component on the active object of that name (inspector panels share control names).</summary>
    public static T Shown<T>(string name) where T : Component => EngineHost.Objects.First(g => g.name == name && g.activeInHierarchy).GetComponent<T>();

    public static string Text(string name) => Shown<TMP_Text>(name).text;

    public static Image Checkmark(string button) => Find<Transform>(button).Find("Checkmark").GetComponent<Image>();

    /// <summary>The project as the program last saved it in the project folder.</summary>
    public ProjectData3 Saved() =>
        (ProjectData3)Serializer.Deserialize(typeof(ProjectData3), File.ReadAllText(Path.Combine(project, "Versions", "version1.json")));

    /// <summary>A new folder under /Volumes, where the licence dialogs start; removed with the sandbox.</summary>
    public string Volumes()
    {
        Directory.CreateDirectory("/Volumes");
        return _volumes = Directory.CreateDirectory("/Volumes/vs-test-" + Guid.NewGuid().ToString("N").Substring(0, 8)).FullName;
    }

    public static bool Active(string name) => EngineHost.Objects.Any(g => g.name == name && g.activeInHierarchy);

    /// <summary>Runs frames until done holds (network and UDP replies arrive between frames).</summary>
    public void Until(Func<bool> done)
    {
        for (int i = 0; i < 300 && !done(); i++)
        {
            Run("frames 1");
            Thread.Sleep(5);
        }
        Assert.True(done(), "no result after 300 frames");
    }

    /// <summary>Smallest MP4 a reader takes for its length: a file type box and a movie header.</summary>
    public string Mp4(string name, int seconds)
    {
        string path = Path.Combine(root, name);
        using var w = new BinaryWriter(File.Create(path));
        void Box(string type, int size) { Int(size); w.Write(System.Text.Encoding.ASCII.GetBytes(type)); }
        void Int(int v) => w.Write(System.Buffers.Binary.BinaryPrimitives.ReverseEndianness(v));
        Box("ftyp", 16); w.Write(System.Text.Encoding.ASCII.GetBytes("isom")); Int(512);
        Box("moov", 116); Box("mvhd", 108);
        Int(0); Int(0); Int(0); Int(1000); Int(seconds * 1000); Int(0x10000); w.Write((short)1); w.Write(new byte[10]);
        foreach (int m in new[] { 0x10000, 0, 0, 0, 0x10000, 0, 0, 0, 0x40000000 }) Int(m);
        w.Write(new byte[24]); Int(2);
        return path;
    }

    /// <summary>Writes a one-colour PNG of the given size and returns its path.</summary>
    public string Png(string name, int width, int height, Color32 color)
    {
        var tex = new Texture2D(width, height);
        var pixels = new Color32[width * height];
        Array.Fill(pixels, color);
        tex.SetPixels32(pixels);
        string path = Path.Combine(root, name);
        File.WriteAllBytes(path, tex.EncodeToPNG());
        return path;
    }

    public void AssertNoException() => Assert.DoesNotContain("Exception", Log);

    public void Dispose()
    {
        Console.SetOut(_console);
        EngineHost.Reset();
        try { Directory.Delete(root, true); } catch (IOException) { }
        if (_volumes != null)
            Directory.Delete(_volumes, true);
    }
}
