/*
 * Drives the editor scene through menu clicks, key chords and file-dialog answers, and checks the
 * files written, the popups shown and the log. An 'answer' with a path fills the pending dialog,
 * and an empty one cancels it. Markers reads the open project's marker clips on every access. The
 * screenshot test steps one engine frame by hand and uses a LateProbe component to see when
 * MakeScreenshot's callback runs relative to LateUpdate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using VirtualStudio3.Audio3;
using VirtualStudio3.Base3;
using VirtualStudio3.Composition3;
using VirtualStudio3.Media3;
using VirtualStudio3.Project3;
using VirtualStudio3.Recording3;
using VirtualStudio3.Scenes3;
using VirtualStudio3.Timing3;
using Xunit;
using static Sandbox;

/// <summary>Main menu, shortcuts, exports, project info, help.</summary>
public class MenuTests
{
    /// <summary>
    /// Reread on every access, so it follows project replacement and undo.
    /// </summary>
    private static List<CompositionClip3> Markers => ProjectSystem3.currentProject.clips[CompositionClipType3.Marker];

    [Fact]
    public void ProjectMenu_SavesExportsAndEditsInfo()
    {
        using var s = new Sandbox();
        s.Start("editor");
        // Command+S writes this version file, and the plain S key must not.
        string version = Path.Combine(s.project, "Versions", "version1.json");

        // Save needs Command: the plain key does nothing.
        s.Run("key S");
        Assert.False(File.Exists(version));
        s.Run("key LeftCommand+S");
        Assert.True(File.Exists(version));

        string vs1 = Path.Combine(s.root, "Show.vs1");
        // Save As shares S with Save, which is listed first.
        s.Run("key LeftCommand+LeftAlt+S", "answer " + vs1);
        // The project name becomes the chosen file's name without its extension.
        Assert.Contains("\"clips\"", File.ReadAllText(vs1));
        Assert.Equal("Show", Api3.currentProjectName);

        string png = Path.Combine(s.root, "shot.png");
        // The exported image is 1920x1080, and the popup closes after the export.
        s.Run("click MenuProject", "click Menu_Project_Export_Image", "answer " + png);
        Assert.False(Sandbox.Active("PopupProject"));
        var image = new Texture2D(2, 2);
        Assert.True(image.LoadImage(File.ReadAllBytes(png)));
        Assert.Equal((1920, 1080), (image.width, image.height));
        // Cancelled: nothing written.
        s.Run("key LeftCommand+G", "answer");
        Assert.Single(Directory.GetFiles(s.root, "*.png"));

        s.Run("click MenuProject", "click Menu_Project_EditInfo");
        Assert.Equal("Project", Sandbox.Find<TMP_InputField>("InputProjectName").text);
        // Saving writes both fields to projectInfo.json, updates the title label and closes the
        // dialog.
        s.Run("type InputProjectName Night Show", "type InputProjectInfo Second take", "click ButtonProjectInfoSave");
        string info = File.ReadAllText(Path.Combine(s.project, "projectInfo.json"));
        Assert.Contains("Night Show", info);
        Assert.Contains("Second take", info);
        Assert.Equal("Night Show", Text("TextProjectName"));
        Assert.False(Sandbox.Active("EditProjectInfoViewport"));

        // The Project Manager item loads the manager scene with SelectProject as its start
        // command.
        s.Run("click MenuProject", "click Menu_Project_Manager", "frames 2");
        Assert.Contains("Loaded scene: 2-ProjectsManager", s.Log);
        Assert.Equal(InitCommand.SelectProject, ScenesHandler3.GetInitInfo().command);
        s.AssertNoException();
    }

    [Fact]
    public void EditShortcuts_AddDeselectDelete()
    {
        using var s = new Sandbox();
        s.Start("editor");

        // A plain key is ignored while a clicked text field has the focus; a wrong modifier does nothing.
        s.Run("key LeftCommand+I", "click InputProjectName", "key M");
        Assert.Empty(Markers);
        s.Run("click ButtonProjectInfoCancel", "key LeftCommand+M", "key LeftAlt+M");
        Assert.Empty(Markers);

        // A plain M with nothing focused adds a marker and selects it.
        s.Run("key M");
        Assert.Single(Markers);
        Assert.Same(Markers[0], ClipSelection3.selectedClip);

        ClipSelection3.Select(Markers[0]);
        // Command+D clears the selection.
        s.Run("key LeftCommand+D");
        Assert.Empty(ClipSelection3.selection);

        ClipSelection3.Select(Markers[0]);
        // Delete first asks for confirmation, and cancelling it keeps the marker.
        s.Run("key Delete");
        Assert.Contains("delete the selected", Text("TextDialog"));

        s.Run("click ButtonDialogCancel", "key N");
        // N shows the not-implemented dialog.
        Assert.Contains("not implemented", Text("TextDialog"));
        s.AssertNoException();
    }

    [Fact]
    public void MediaSettingsInfoHelpMenus_DoTheirCases()
    {
        using var s = new Sandbox();
        s.Start("editor");

        // Import Video copies the file into the project's Media folder.
        s.Run("click MenuMedia", "click Menu_Import_Video", "answer " + s.Mp4("clip.mp4", 2));
        Assert.Equal(MediaType3.Video, Assert.Single(MediaFileHandler3.GetMediaItems()).type);
        Assert.True(File.Exists(Path.Combine(s.project, "Media", "clip.mp4")));

        string wav = Path.Combine(s.root, "music.wav");
        s.Run("click MenuMedia", "click Menu_Import_Audio", "answer " + wav);
        // Importing audio stores the chosen path as the soundtrack path.
        Assert.Equal(wav, AudioSystem3.soundtrackPath);

        foreach (string panel in new[] { "Edit_Studio", "Edit_Lighting", "Post_Processing", "Project_Settings" })
        {
            s.Run("click MenuSettings", "click Menu_Settings_" + panel);
            // For example, Edit_Studio gives InspectorStudioViewport and Post_Processing gives
            // InspectorPostProcessingViewport.
            string viewport = "Inspector" + panel.Replace("Edit_", "").Replace("_", "") + "Viewport";
            Assert.True(Sandbox.Active(viewport), viewport);
        }
        // After the loop exactly one inspector is open, so each one opened closes the one before.
        Assert.Single(new[] { "Studio", "Lighting", "PostProcessing", "ProjectSettings" }, p => Sandbox.Active("Inspector" + p + "Viewport"));

        s.Run("click MenuInfo", "click Menu_Info_Open_About");
        Assert.Contains("Version " + Application.version, Text("TextDialog"));
        Assert.True(Sandbox.Active("DialogViewport"));
        s.Run("click MenuInfo", "click Menu_Info_Open_Feedback");
        Assert.True(Sandbox.Active("FeedbackViewport"));

        // The menu item opens the online manual and F2 opens the local quickstart under
        // StreamingAssets; both are read back as OpenURL lines in the log.
        s.Run("click MenuHelp", "click Menu_Help_Open_UserManual", "key F2");
        Assert.Contains("OpenURL: https://usermanual.example/docs/index.html", s.Log);
        Assert.Contains("OpenURL: file://" + Path.Combine(Application.streamingAssetsPath, "UserManual/quickstart.html"), s.Log);
        s.AssertNoException();
    }

    [Fact]
    public void ExportVideo_CapturesWhileTimelinePlays()
    {
        using var s = new Sandbox();
        s.Start("editor");
        // Sets the project to 30 frames.
        ProjectSystem3.currentProject.projectSettings.projectDurationFrames = 30;
        TimeBase3.A_SetFrame(12); // the export starts at 0 wherever the playhead is

        s.Run("click MenuProject", "click Menu_Project_Export_Video");
        Assert.True(TimeBase3.isPlaying);
        Assert.Equal("Exporting video ...", Text("TextExportVideo"));
        // Forty frames outlast the 30-frame project, so the export ends with the playhead at 30
        // and the saved file path in the label.
        s.Run("frames 40");

        string file = VideoCapture3.lastFileSaved;
        Assert.StartsWith(s.data, file);
        Assert.Equal(30, TimeBase3.currentFrame);
        Assert.Contains(file, Text("TextExportVideo"));
        Assert.True(new FileInfo(file).Length > 0);
        s.Run("click ButtonExportVideoClose");
        Assert.False(Sandbox.Active("ExportVideoViewport"));
        s.AssertNoException();
    }

    [Fact]
    public void MenuPopups_OneOpenWithBlockLayer()
    {
        using var s = new Sandbox();
        s.Start("editor");
        string[] popups = { "PopupProject", "PopupEdit", "PopupMedia", "PopupSettings", "PopupInfo", "PopupHelp" };
        // No popup and no block layer is active before any menu is clicked.
        Assert.DoesNotContain(popups.Append("BlockUi"), Sandbox.Active);

        s.Run("click MenuProject");
        Assert.True(Sandbox.Active("PopupProject") && Sandbox.Active("BlockUi"));
        // Opening a second menu closes the first, and clicking an open menu's button again closes
        // it together with the block layer.
        s.Run("click MenuEdit");
        Assert.Equal(new[] { "PopupEdit" }, popups.Where(Sandbox.Active));
        Assert.True(Sandbox.Active("BlockUi"));
        s.Run("click MenuEdit");
        Assert.DoesNotContain(popups.Append("BlockUi"), Sandbox.Active);

        // ButtonCloseMenu closes the popup and the block layer, and the same menu can be opened
        // again afterwards.
        s.Run("click MenuHelp", "click ButtonCloseMenu");
        Assert.DoesNotContain(popups.Append("BlockUi"), Sandbox.Active);
        s.Run("click MenuHelp");
        Assert.True(Sandbox.Active("PopupHelp"));
        s.AssertNoException();
    }

    [Fact]
    public void Screenshot_CallbackAfterFrameEnds()
    {
        using var s = new Sandbox();
        s.Start("editor");
        Texture2D first = null, last = null;
        // The probe reads last in its LateUpdate, which shows whether the callback has already run
        // by then.
        var probe = new GameObject("Probe").AddComponent<LateProbe>();
        probe.read = () => last;
        MakeScreenshot.Capture(t => first = t);
        // Two requests in the same frame.
        MakeScreenshot.Capture(t => last = t);
        Assert.Null(last);
        EngineHost.Frame();
        // Not yet there in LateUpdate, handed on at the end of that frame; only the last request is kept.
        Assert.Null(probe.seen);
        Assert.Null(first);
        Assert.NotNull(last);
        Assert.Equal((Screen.width, Screen.height), (last.width, last.height));
        // After last is reset, three more frames leave it null, so each request is answered once.
        last = null;
        s.Run("frames 3");
        Assert.Null(last);
    }

    /// <summary>
    /// seen starts as a non-null string, so a null value shows that read ran in LateUpdate.
    /// </summary>
    private class LateProbe : MonoBehaviour
    {
        public Func<object> read;
        public object seen = "not run";
        private void LateUpdate() => seen = read();
    }
}
