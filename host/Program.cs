using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Crosstales.FB;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniversalDragDrop;
using VirtualStudio3.Base3;
using VirtualStudio3.Scenes3;

/// <summary>
/// The start: does the engine's part. Registers the scenes, loads one, runs frames of 1/60 s and
/// reads one command a line from standard input.
/// </summary>
public static class HostProgram
{
    private static bool _initialized;
    private static readonly Stopwatch _clock = Stopwatch.StartNew();

    /// <summary>
    /// The program paces frames to the wall clock (replies from the network arrive meanwhile);
    /// tests run them at once.
    /// </summary>
    private static bool _realTime;

    public static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "";
        if (scene != "login" && (scene != "editor" && scene != "live" || args.Length < 2))
        {
            Console.WriteLine("usage: login | editor <project folder> | live <project folder>");
            return 2;
        }

        _realTime = true;
        Start(scene, args.Length > 1 ? args[1] : null);
        string line;
        while (!Application.isQuitRequested && (line = Console.ReadLine()) != null)
            Execute(line);
        return 0;
    }

    public static void Start(string scene, string folder)
    {
        Scenes.Register();
        AppConfiguration.configUrl = Environment.GetEnvironmentVariable("VS_CONFIG_URL") ?? "http://127.0.0.1:8085/";
        // Once per run, as the engine does at start (tests start several scenes in one run).
        const BindingFlags all = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        if (!_initialized)
        {
            foreach (MethodInfo m in typeof(Api3).Assembly.GetTypes().SelectMany(t => t.GetMethods(all)))
            {
                if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)))
                    m.Invoke(null, null);
            }
            _initialized = true;
        }

        if (scene == "login")
            SceneManager.LoadScene("Login");
        else
        {
            var info = new InitInfo { command = InitCommand.OpenProject, path = Path.GetFullPath(folder) };
            if (scene == "editor")
                ScenesHandler3.LoadEditor(info);
            else
                ScenesHandler3.LoadLive(info);
        }
        Frames(5);
    }

    /// <summary>
    /// Runs one command line. False when the program is to end (quit allowed by wantsToQuit).
    /// </summary>
    public static bool Execute(string line)
    {
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : "";
        // As in the engine, an exception in a handler the command runs is logged and the program goes on.
        try
        {
            switch (words[0])
            {
                case "frames":
                    if (words.Length < 2 || !int.TryParse(words[1], out int n))
                        Console.WriteLine("frames needs a number");
                    else
                        Frames(n);
                    return !Application.isQuitRequested;
                case "key":
                    var keys = new List<KeyCode>();
                    foreach (string k in rest.Split('+', StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (Enum.TryParse(k, true, out KeyCode key))
                            keys.Add(key);
                        else
                            Console.WriteLine("Unknown key: " + k);
                    }
                    if (keys.Count > 0)
                        Input.Press(keys.ToArray());
                    break;
                case "click":
                    Click(rest);
                    break;
                case "type":
                    Type(words.Length > 1 ? words[1] : "", words.Length > 2 ? rest.Substring(words[1].Length).Trim() : "");
                    break;
                case "enter":
                case "exit":
                    Pointer(rest, words[0] == "enter");
                    break;
                case "drag":
                    if (words.Length < 4 || !float.TryParse(words[^2], out float x) || !float.TryParse(words[^1], out float y))
                        Console.WriteLine("drag needs NAME X Y");
                    else
                        Drag(string.Join(" ", words.Skip(1).Take(words.Length - 3)), new Vector2(x, y));
                    break;
                case "drop":
                    DragDrop.Drop(words.Skip(1).Select(Path.GetFullPath).ToArray());
                    break;
                case "answer":
                    if (!FileBrowser.Instance.IsOpen)
                        Console.WriteLine("No file dialog is open");
                    FileBrowser.Instance.Answer(rest == "" ? null : Path.GetFullPath(rest));
                    break;
                case "screen":
                    Console.Write(Screen());
                    return true;
                case "quit":
                    Application.Quit();
                    if (Application.isQuitRequested)
                        return false;
                    Console.WriteLine("Quit cancelled in scene " + SceneManager.GetActiveScene().name);
                    break;
                default:
                    Console.WriteLine("Unknown command: " + words[0]);
                    return true;
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
        }
        Frames(1);
        return !Application.isQuitRequested;
    }

    private static void Frames(int n)
    {
        for (int i = 0; i < n && !Application.isQuitRequested; i++)
        {
            EngineHost.Frame();
            long wait = _realTime ? 1000 / 60 - _clock.ElapsedMilliseconds : 0;
            if (wait > 0)
                Thread.Sleep((int)wait);
            _clock.Restart();
        }
    }

    /// <summary>
    /// First active object with that name; else the first active button, toggle or clickable row
    /// whose label shows that text (cloned list rows share their template's name).
    /// </summary>
    private static GameObject Find(string name)
    {
        var active = EngineHost.Objects.Where(g => g != null && g.activeInHierarchy).ToList();
        GameObject go = active.FirstOrDefault(g => g.name == name)
                        ?? active.FirstOrDefault(g => (g.GetComponent<Button>() != null || g.GetComponent<Toggle>() != null || g.GetComponent<IPointerClickHandler>() != null)
                                                      && g.GetComponentsInChildren<TMP_Text>().Any(t => t.text == name));
        if (go == null)
            Console.WriteLine("No active object named " + name);
        return go;
    }

    /// <summary>
    /// Clicks as the event system delivers it: keys before a "+" (LeftAlt+NAME) are held during the
    /// click, the clicked object takes the focus if it is selectable (a text field keeps it), a
    /// button or toggle is pressed and pointer click handlers are called.
    /// </summary>
    private static void Click(string name)
    {
        string[] parts = name.Split('+');
        int held = 0;
        while (held < parts.Length - 1 && Enum.TryParse(parts[held], true, out KeyCode key))
        {
            Input.Press(key);
            held++;
        }
        name = string.Join("+", parts.Skip(held));
        GameObject go = Find(name);
        if (go == null)
            return;
        EventSystem.current.SetSelectedGameObject(go.GetComponent<Selectable>() != null ? go : null);
        var button = go.GetComponent<Button>();
        var toggle = go.GetComponent<Toggle>();
        IPointerClickHandler[] handlers = go.GetComponents<IPointerClickHandler>();
        if (button != null && button.interactable)
            button.onClick.Invoke();
        else if (toggle != null && toggle.interactable)
            toggle.isOn = !toggle.isOn;
        else if (handlers.Length == 0 && go.GetComponent<TMP_InputField>() == null)
            Console.WriteLine(name + " is not an interactable button, toggle, text field or clickable object");
        foreach (IPointerClickHandler handler in handlers)
            handler.OnPointerClick(new PointerEventData(EventSystem.current));
    }

    private static void Type(string name, string text)
    {
        GameObject go = Find(name);
        var field = go == null ? null : go.GetComponent<TMP_InputField>();
        if (field == null)
        {
            if (go != null)
                Console.WriteLine(name + " is not a text field");
            return;
        }
        EventSystem.current.SetSelectedGameObject(go);
        try
        {
            field.text = text;
            field.onEndEdit.Invoke(text);
        }
        finally
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
    }

    private static void Pointer(string name, bool enter)
    {
        GameObject go = Find(name);
        if (go == null)
            return;
        var data = new PointerEventData(EventSystem.current);
        foreach (Component c in go.GetComponents<Component>())
        {
            if (enter && c is IPointerEnterHandler e)
                e.OnPointerEnter(data);
            if (!enter && c is IPointerExitHandler x)
                x.OnPointerExit(data);
        }
    }

    private static void Drag(string name, Vector2 position)
    {
        GameObject go = Find(name);
        if (go == null)
            return;
        // The press is on the object itself; the pointer then moves to the given point.
        Vector3 p = go.transform.position;
        var data = new PointerEventData(EventSystem.current) { position = new Vector2(p.x, p.y) };
        Component[] cs = go.GetComponents<Component>();
        foreach (var c in cs.OfType<IBeginDragHandler>()) c.OnBeginDrag(data);
        data.position = position;
        foreach (var c in cs.OfType<IDragHandler>()) c.OnDrag(data);
        foreach (var c in cs.OfType<IEndDragHandler>()) c.OnEndDrag(data);
    }

    /// <summary>
    /// Every active object in hierarchy order with its text, input text, toggle, image state and
    /// colour, then the window size.
    /// </summary>
    private static string Screen()
    {
        var sb = new StringBuilder();
        foreach (GameObject root in EngineHost.Objects.Where(g => g != null && g.transform.parent == null))
            Print(sb, root.transform, 0);
        sb.AppendLine($"Window {UnityEngine.Screen.width}x{UnityEngine.Screen.height}");
        return sb.ToString();
    }

    private static void Print(StringBuilder sb, Transform t, int depth)
    {
        if (!t.gameObject.activeSelf)
            return;
        sb.Append(' ', depth * 2).Append(t.gameObject.name);
        if (t.GetComponent<TMP_InputField>() is TMP_InputField input)
            sb.Append(" [").Append(input.text).Append(']');
        else if (t.GetComponent<TMP_Text>() is TMP_Text text)
            sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append("\" ").Append(Hex(text.color));
        if (t.GetComponent<Toggle>() is Toggle toggle)
            sb.Append(toggle.isOn ? " (on)" : " (off)");
        if (t.GetComponent<RawImage>() is RawImage raw)
            sb.Append(raw.enabled && raw.texture != null ? $" texture {raw.texture.width}x{raw.texture.height}" : " no texture");
        if (t.GetComponent<Image>() is Image image)
            sb.Append(image.enabled ? " image on " : " image off ").Append(Hex(image.color));
        sb.AppendLine();
        for (int i = 0; i < t.childCount; i++)
            Print(sb, t.GetChild(i), depth + 1);
    }

    private static string Hex(Color c)
    {
        return "#" + string.Concat(new[] { c.r, c.g, c.b, c.a }.Select(v => Mathf.RoundToInt(Mathf.Clamp01(v) * 255).ToString("X2")));
    }
}
