/*
 * Exercises project open, save, load, autosave, quit and undo/redo in the editor scene, mostly
 * through Api3 and UndoHandler calls. Helpers build ProjectData3 objects holding marker clips and
 * write or read them with Serializer, so tests can plant project files and inspect what was saved.
 * MakeProject gives a project folder two versions that each hold a single named marker, so the
 * marker name shows which version loaded. File dialogs are answered with the 'answer' command, and
 * an empty answer cancels.
 */
using System.IO;
using System.Linq;
using Crosstales.FB;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using VirtualStudio3.Base3;
using VirtualStudio3.Composition3;
using VirtualStudio3.MotionAi3;
using VirtualStudio3.Project3;
using VirtualStudio3.Scenes3;
using VirtualStudio3.Timing3;
using VirtualStudio3.Ui3.Timeline;
using Xunit;
using static Sandbox;

/// <summary>
/// Opening a project, save/load/autosave, quit, undo/redo, and the rules they rest on.
/// </summary>
public class ProjectTests
{
    /// <summary>
    /// Each call gets a fresh uid, and motionAiParams is set so the clip is never written without
    /// it.
    /// </summary>
    private static CompositionClip3 Marker(string name, int frame) => new CompositionClip3
    {
        uid = Helpers3.CreateUid(), clipType = CompositionClipType3.Marker,
        clipParams = new ClipParams3 { name = name, startFrame = frame }, motionAiParams = new MotionAiParams3()
    };

    private static ProjectData3 Project(params CompositionClip3[] clips)
    {
        var project = new ProjectData3();
        // Clips are indexed by clipType, so a new ProjectData3 must already hold a list for each
        // type used.
        foreach (CompositionClip3 clip in clips)
            project.clips[clip.clipType].Add(clip);
        return project;
    }

    private static void Write(string path, ProjectData3 project) =>
        File.WriteAllText(path, Serializer.Serialize(typeof(ProjectData3), project, true));

    private static ProjectData3 Read(string path) => (ProjectData3)Serializer.Deserialize(typeof(ProjectData3), File.ReadAllText(path));

    /// <summary>
    /// Reads the open project when none is given. Names come back in list order.
    /// </summary>
    private static string[] Markers(ProjectData3 project = null) =>
        (project ?? ProjectSystem3.currentProject).clips[CompositionClipType3.Marker].Select(c => c.clipParams.name).ToArray();

    /// <summary>A project named name with version 1 ("First") and version 2 ("Second"), last edited 2.</summary>
    private static ProjectInfo3 MakeProject(string folder, string name)
    {
        // Reads the info already in the folder and adds a second version entry.
        // lastEditedVersionIndex 1 points at that second entry, which is counted from 0.
        ProjectInfo3 info = ProjectsFileManager3.LoadProjectInfo(folder);
        info.name = name;
        info.projectVersions.Add(new ProjectVersion { name = "Version 2", fileName = "version2.json" });
        info.lastEditedVersionIndex = 1;
        ProjectsFileManager3.SaveProjectInfo(info);
        Write(Path.Combine(info.versionsPath, "version1.json"), Project(Marker("First", 10)));
        Write(Path.Combine(info.versionsPath, "version2.json"), Project(Marker("Second", 20)));
        return info;
    }

    [Fact]
    public void OpenProject_LoadsLastEditedVersion_AndShowsItsName()
    {
        using var s = new Sandbox();
        MakeProject(s.project, "My Show");
        s.Start("editor");

        Assert.Equal("1-VirtualStudio-Editor", SceneManager.GetActiveScene().name);
        Assert.Equal("My Show", ProjectSystem3.currentProjectInfo.name);
        // The last edited version is version 2, so its single marker Second is what loads.
        Assert.Equal(new[] { "Second" }, Markers());
        Assert.Single(UiTimeline3.timelineClips);
        Assert.Equal("My Show", Text("TextProjectName"));
        s.AssertNoException();
    }

    [Fact]
    public void OpenProject_MissingFolder_LoadsProjectsManager()
    {
        using var s = new Sandbox();
        // As at the program's first start, no project is open.
        ProjectSystem3.currentProjectInfo = null;
        // The missing path loads the projects manager and is not created.
        s.Start("editor", Path.Combine(s.root, "Gone"));

        Assert.Equal("2-ProjectsManager", SceneManager.GetActiveScene().name);
        Assert.Contains("Loaded scene: 2-ProjectsManager", s.Log);
        Assert.False(Directory.Exists(Path.Combine(s.root, "Gone")));
        s.AssertNoException();
    }

    [Fact]
    public void OpenTemplate_EditInfoDialog_SavesInfoOnConfirm()
    {
        using var s = new Sandbox();
        MakeProject(s.project, "Template");
        Scenes.Register();
        // Scenes.Register comes before LoadEditor, and the OpenTemplate command makes the scene
        // ask for project info.
        ScenesHandler3.LoadEditor(new InitInfo { command = InitCommand.OpenTemplate, path = s.project });
        s.Run("frames 3");

        Assert.True(Sandbox.Active("EditProjectInfoViewport"));
        // Cancel is hidden, so the template's info must be confirmed.
        Assert.False(Sandbox.Active("ButtonProjectInfoCancel"));
        Assert.Equal("Template", Sandbox.Find<TMP_InputField>("InputProjectName").text);
        Assert.Equal(new[] { "Second" }, Markers());

        s.Run("type InputProjectName My Show", "click ButtonProjectInfoSave");
        Assert.Equal("My Show", ProjectsFileManager3.LoadProjectInfo(s.project).name);
        s.AssertNoException();
    }

    [Fact]
    public void SaveAs_ThenLoad_BringsBackClipsLiveSettingsAndName()
    {
        using var s = new Sandbox();
        s.Start("editor");
        Api3.AddViewMarkerAtCurrentFrame();
        Api3.Set_Clip_Name("Cam A");
        ProjectSystem3.currentProject.liveSetting.actorLiveInputName = "Studio Cam";
        string file = Path.Combine(s.root, "Show.vs1"), name = Api3.currentProjectName;

        // A cancelled dialog writes nothing and keeps the name.
        Api3.SaveProject();
        s.Run("answer");
        Assert.Empty(Directory.GetFiles(s.root, "*.vs1"));
        Assert.Equal(name, Api3.currentProjectName);

        Api3.SaveProject();
        // The answer has no extension, yet the file is written as Show.vs1.
        s.Run("answer " + Path.Combine(s.root, "Show"));
        Assert.True(File.Exists(file));
        Assert.Equal("Show", Api3.currentProjectName);
        Assert.Equal(new[] { "Cam A" }, Markers(Read(file)));

        // Save now writes to that file without a dialog.
        Api3.AddViewMarkerAtCurrentFrame();
        Api3.QuickSave();
        Assert.False(FileBrowser.Instance.IsOpen);
        // QuickSave wrote to Show.vs1 with no dialog, which now holds two markers.
        Assert.Equal(2, Markers(Read(file)).Length);

        // A cleared project has no file: Save asks again instead of overwriting Show.vs1.
        Api3.ClearProject();
        // After ClearProject, Save opens the dialog again, and the cancel leaves Show.vs1 with its
        // two markers.
        Api3.currentProjectName = "Other";
        Api3.QuickSave();
        Assert.True(FileBrowser.Instance.IsOpen);
        s.Run("answer");
        Assert.Equal(2, Markers(Read(file)).Length);

        Api3.LoadProject();
        // Two frames let the loaded timeline rebuild its clips.
        s.Run("answer " + file, "frames 2");
        Assert.Equal(2, Markers().Length);
        Assert.Contains("Cam A", Markers());
        Assert.Equal("Studio Cam", ProjectSystem3.currentProject.liveSetting.actorLiveInputName);
        Assert.Equal("Show", Api3.currentProjectName);
        Assert.Equal(2, UiTimeline3.timelineClips.Count);
        Assert.False(Sandbox.Active("DialogViewport"));
        s.AssertNoException();
    }

    [Fact]
    public void Load_MissingMedia_OpensWarning_NextCleanLoadDoesNot()
    {
        using var s = new Sandbox();
        s.Start("editor");
        // This display clip refers to logo.png, which the project's Media folder does not hold, so
        // loading it warns.
        var display = new CompositionClip3
        {
            uid = Helpers3.CreateUid(), clipType = CompositionClipType3.Display,
            clipParams = new ClipParams3 { name = "Logo", duration = 100 },
            mediaParams = new MediaParams3 { type = MediaType3.Image, mediaPoolFileName = "logo.png" }
        };
        string broken = Path.Combine(s.root, "Broken.vs1"), clean = Path.Combine(s.root, "Clean.vs1");
        Write(broken, Project(display));
        Write(clean, Project(Marker("M", 0)));

        Api3.LoadProject();
        s.Run("answer " + broken);
        Assert.True(Sandbox.Active("DialogViewport"));
        Assert.Contains("media files are missing", Text("TextDialog"));
        // The warning does not stop the load: the clip is in the project.
        Assert.Equal("Logo", ProjectSystem3.currentProject.clips[CompositionClipType3.Display].Single().clipParams.name);

        // Confirming closes the warning. The clean file then loads without it and names the
        // project Clean.
        s.Run("click ButtonDialogConfirm");
        Api3.LoadProject();
        s.Run("answer " + clean);
        Assert.False(Sandbox.Active("DialogViewport"));
        Assert.Equal("Clean", Api3.currentProjectName);
        s.AssertNoException();
    }

    [Fact]
    public void LoadProjectVersion_ThenAutoSave_WritesThatVersionOnly()
    {
        using var s = new Sandbox();
        ProjectInfo3 info = MakeProject(s.project, "Versions");
        s.Start("editor");
        Api3.SetCurrentFrame(40);
        // Index 0 is version 1, First. The load also resets the playhead from 40 to 0.
        Api3.LoadProjectVersion(0);
        s.Run("frames 3");
        Assert.Equal(new[] { "First" }, Markers());
        Assert.Equal(0, TimeBase3.currentFrame);

        Api3.AddViewMarkerAtCurrentFrame();
        // AutoSave writes only the loaded version1.json, now with 2 markers, and leaves
        // version2.json as it was.
        Api3.AutoSave();
        Assert.Equal(2, Markers(Read(Path.Combine(info.versionsPath, "version1.json"))).Length);
        Assert.Equal(new[] { "Second" }, Markers(Read(Path.Combine(info.versionsPath, "version2.json"))));
        s.AssertNoException();
    }

    [Fact]
    public void Quit_InEditor_AutosavesNewProject_AndOpensProjectsManager()
    {
        using var s = new Sandbox();
        s.Start("editor");
        Assert.Equal("Project", ProjectSystem3.currentProjectInfo.name);
        Assert.Empty(Markers());
        Api3.AddViewMarkerAtCurrentFrame();

        // Quit in the editor autosaves version 1, does not quit the application and writes
        // editorInit with SelectProject and the project's uid before loading the manager.
        s.Run("click MenuProject", "click Menu_Project_Quit", "frames 2");
        string version = Path.Combine(s.project, "Versions", "version1.json");
        Assert.True(File.Exists(version));
        Assert.Single(Markers(Read(version)));
        Assert.False(Application.isQuitRequested);
        Assert.Equal("2-ProjectsManager", SceneManager.GetActiveScene().name);
        var init = (InitInfo)Serializer.Deserialize(typeof(InitInfo), File.ReadAllText(Path.Combine(s.data, "editorInit")));
        Assert.Equal(InitCommand.SelectProject, init.command);
        Assert.Equal(ProjectSystem3.currentProjectInfo.uid, init.uid);
        s.AssertNoException();
    }

    [Fact]
    public void Quit_InLogin_GoesThrough()
    {
        using var s = new Sandbox();
        s.Start("login");
        // In the login scene quit goes through to Application.Quit.
        s.Run("quit");
        Assert.True(Application.isQuitRequested);
        Assert.Contains("Application.Quit", s.Log);
    }

    [Fact]
    public void UndoRedo_ViewMarker_FromMenu()
    {
        using var s = new Sandbox();
        s.Start("editor");
        // With nothing to undo the project stays as loaded.
        s.Run("click MenuEdit", "click Menu_Edit_Undo");
        Assert.Empty(Markers());

        Api3.AddViewMarkerAtCurrentFrame();
        // One frame lets the timeline add the new clip.
        s.Run("frames 1");
        Assert.Single(Markers());
        Assert.Single(UiTimeline3.timelineClips);

        s.Run("click MenuEdit", "click Menu_Edit_Undo");
        Assert.Empty(Markers());
        Assert.Empty(UiTimeline3.timelineClips);
        s.Run("click MenuEdit", "click Menu_Edit_Redo");
        Assert.Equal(new[] { "M" }, Markers());
        Assert.Single(UiTimeline3.timelineClips);
        s.AssertNoException();
    }

    [Fact]
    public void Undo_NewRecordAfterUndo_DropsRedoSteps()
    {
        using var s = new Sandbox();
        s.Start("editor");
        foreach (int frame in new[] { 10, 20 })
        {
            Api3.SetCurrentFrame(frame);
            Api3.AddViewMarkerAtCurrentFrame();
        }
        UndoHandler.Undo();
        // Two markers were added, at 10 and 20, and one undo removes 20.
        Assert.Equal(new[] { 10 }, Starts());

        Api3.SetCurrentFrame(30);
        // A new record after an undo drops the undone step, so the following Redo has nothing to
        // bring back.
        Api3.AddViewMarkerAtCurrentFrame();
        UndoHandler.Redo();
        Assert.Equal(new[] { 10, 30 }, Starts());
        UndoHandler.Undo();
        Assert.Equal(new[] { 10 }, Starts());
        UndoHandler.Undo();
        Assert.Empty(Starts());
        UndoHandler.Redo();
        // Only two steps remain to redo, so the third Redo does nothing.
        UndoHandler.Redo();
        UndoHandler.Redo();
        Assert.Equal(new[] { 10, 30 }, Starts());
        s.AssertNoException();
    }

    /// <summary>
    /// Start frames in list order, which is the order the markers were added.
    /// </summary>
    private static int[] Starts() =>
        ProjectSystem3.currentProject.clips[CompositionClipType3.Marker].Select(c => c.clipParams.startFrame).ToArray();
}
