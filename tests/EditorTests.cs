using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VirtualStudio3.Actor3;
using VirtualStudio3.Base3;
using VirtualStudio3.Composition3;
using VirtualStudio3.Media3;
using VirtualStudio3.MotionAi3;
using VirtualStudio3.Project3;
using VirtualStudio3.Timing3;
using VirtualStudio3.Ui3.MediaPool;
using VirtualStudio3.Ui3.Timeline;
using VS4.VideoIn;
using Xunit;
using static VirtualStudio3.Composition3.CompositionClipType3;

/// <summary>The editor: J22-J26, J28, J30, J33, J34, J42.</summary>
public class EditorTests
{
    private static List<CompositionClip3> Clips(CompositionClipType3 type) => ProjectSystem3.currentProject.clips[type];

    private static bool Shows(CompositionClip3 clip, string part) => UiTimeline3.timelineClips[clip.uid].transform.Find(part).gameObject.activeSelf;

    private static T[] Views<T>() where T : Component => EngineHost.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(v => v != null).ToArray();

    private static string DialogText => Sandbox.Active("DialogViewport") ? Sandbox.Find<TMP_Text>("TextDialog").text : null;

    private static Sandbox Editor()
    {
        var s = new Sandbox();
        s.Start("editor");
        return s;
    }

    /// <summary>A new (selected) clip of a red image.</summary>
    private static CompositionClip3 ImageClip(Sandbox s, CompositionClipType3 type, int frame)
    {
        if (MediaFileHandler3.GetMediaItems().Count == 0)
            MediaFileHandler3.ImportMediaFileAndAddToMediaPool(s.Png("red.png", 32, 18, new Color32(255, 0, 0, 255)), MediaType3.Image, null);
        Api3.CreateClipFromMediaPoolItemAtFrame(type, MediaFileHandler3.GetMediaItems()[0], frame);
        return ClipSelection3.selectedClip;
    }

    private static void ShiftClick(Sandbox s, CompositionClip3 clip)
    {
        Input.Press(KeyCode.LeftShift);
        UiTimeline3.timelineClips[clip.uid].GetComponent<Button>().onClick.Invoke();
        s.Run("frames 1");
    }

    [Fact]
    public void NewClips_InProjectOnTimelineSelected_OneUndoEach()
    {
        using var s = Editor();
        Api3.SetCurrentFrame(100);
        Api3.AddViewMarkerAtCurrentFrame();
        CompositionClip3 marker = Assert.Single(Clips(Marker));
        Assert.Equal((100, 0.15f), (marker.clipParams.startFrame, marker.motionAiParams.motionAi.speed));
        Assert.True(ClipSelection3.selectedClip == marker && Shows(marker, "Selected"));

        CompositionClip3 clip = ImageClip(s, Display, 50);
        Assert.Same(clip, Assert.Single(Clips(Display)));
        Assert.Equal(("red", 50, 300), (clip.clipParams.name, clip.clipParams.startFrame, clip.clipParams.duration));
        Assert.Equal(new[] { clip }, ClipSelection3.selection);
        Assert.False(Shows(marker, "Selected"));

        // Clicking a marker's view selects it, the playhead goes there.
        Api3.SetCurrentFrame(0);
        s.Run("click M");
        Assert.True(ClipSelection3.selectedClip == marker && TimeBase3.currentFrame == 100);

        UndoHandler.Undo();
        Assert.Empty(Clips(Display));
        Assert.Single(Clips(Marker));
        UndoHandler.Undo();
        Assert.True(Clips(Marker).Count + UiTimeline3.timelineClips.Count + ClipSelection3.selection.Count == 0);
        s.AssertNoException();
    }

    [Fact]
    public void Drag_Clamps_KeepsMinDuration_LockedStay_DeleteAsks()
    {
        using var s = Editor();
        // Frame 0 is at x 200, the Display row at y 240; a drag starts where the view or edge is.
        CompositionClip3 a = ImageClip(s, Display, 5);
        ClipParams3 p = a.clipParams;
        s.Run("drag red 255 240", "drag red End 266 240");
        Assert.Equal((55, 11), (p.startFrame, p.duration));
        // A step down to the minimum of 10 frames is dropped whole, from either end.
        s.Run("drag red End 265 240", "drag red Start 256 240");
        Assert.Equal((55, 11), (p.startFrame, p.duration));
        s.Run("drag red Start 235 240");
        Assert.Equal((35, 31), (p.startFrame, p.duration));
        var view = (RectTransform)UiTimeline3.timelineClips[a.uid].transform;
        Assert.Equal((35f, 31f, 266f), (view.localPosition.x, view.sizeDelta.x, view.Find("red End").position.x));
        s.Run("drag red 100 240");
        Assert.Equal((0, 31), (p.startFrame, p.duration));
        UndoHandler.Undo();
        a = Clips(Display)[0];
        Assert.Equal((35, 31), (a.clipParams.startFrame, a.clipParams.duration));

        // Locked clips don't change; the others do.
        ClipSelection3.Select(a);
        Api3.Set_Clip_Locked(true);
        Assert.True(Shows(a, "Locked"));
        CompositionClip3 b = ImageClip(s, Display, 1000);
        ShiftClick(s, a);
        Api3.Set_Clip_Name("Z");
        s.Run("drag red 245 240", "drag Z End 1520 240");
        Api3.Set_Clip_Active(false);
        Assert.Equal(("red", 35, 31, true), (a.clipParams.name, a.clipParams.startFrame, a.clipParams.duration, a.clipParams.isActive));
        Assert.Equal(("Z", 1010, 310, false), (b.clipParams.name, b.clipParams.startFrame, b.clipParams.duration, b.clipParams.isActive));
        Assert.True(Shows(b, "Inactive") && !MediaPlayerHandler3.mediaPlayers[b.uid].gameObject.activeSelf);

        // Delete asks; confirm deletes the unlocked clip.
        Api3.DeleteSelectedClips();
        Assert.Contains("delete the selected", DialogText);
        s.Run("click ButtonDialogCancel");
        Assert.Equal(2, Clips(Display).Count);
        Api3.DeleteSelectedClips();
        s.Run("click ButtonDialogConfirm");
        Assert.Equal(new[] { a }, Clips(Display));
        Assert.False(UiTimeline3.timelineClips.ContainsKey(b.uid) || MediaPlayerHandler3.mediaPlayers.ContainsKey(b.uid) || ClipSelection3.selection.Count > 0);
        UndoHandler.Undo();
        Assert.Equal(2, Clips(Display).Count);
        Api3.DeleteSelectedClips();
        Assert.Null(DialogText);
        Api3.AddEventMarkerAtCurrentFrame();
        Assert.True(DialogText.Contains("not implemented") && Clips(Marker).Count == 0);

        ClipSelection3.Select(Clips(Display)[0]);
        Api3.Set_Clip_Locked(false);
        Api3.Set_Clip_Name("Y");
        Assert.Equal("Y", Clips(Display)[0].clipParams.name);

        // A pool row dropped on the Display row at frame 120 becomes a clip there; off the timeline
        // or on a row without media nothing is made.
        s.Run("drag MediaItem(Clone) 100 240", "drag MediaItem(Clone) 320 300", "drag MediaItem(Clone) 320 240");
        Api3.QuickSave();
        var saved = (ProjectData3)Serializer.Deserialize(typeof(ProjectData3), File.ReadAllText(Path.Combine(s.project, "Versions", "version1.json")));
        Assert.Equal(new[] { 35, 1010, 120 }, saved.clips[Display].Select(c => c.clipParams.startFrame));
        Assert.Empty(saved.clips[Motion]);
        s.AssertNoException();
    }

    [Fact]
    public void Transitions_CrossStartEnd_EnclosedMisplaced()
    {
        using var s = Editor();
        CompositionClip3 a = ImageClip(s, Display, 0);
        CompositionClip3 b = ImageClip(s, Display, 250);
        CompositionClip3 c = ImageClip(s, Display, 1000);
        (c.clipParams.userStartTransitionFrames, c.clipParams.userEndTransitionFrames) = (20, 30);
        ApiEvents3.Do_UpdateTransitions();
        string Describe() => string.Join(" ", TransitionsSystem3.transitions[Display].Select(t => $"{t.type}:{t.startFrame}-{t.endFrame}"));
        const string expected = "Cross:250-299 Start:0-0 End:550-550 End:1270-1300 Start:1000-1020";
        Assert.Equal(expected, Describe());
        Assert.Equal((49, 49, 20, 30), (a.clipParams.endTransitionFrames, b.clipParams.startTransitionFrames, c.clipParams.startTransitionFrames, c.clipParams.endTransitionFrames));

        // One view per transition; a click marks it alone.
        UiTransitionClip[] views = Views<UiTransitionClip>();
        Assert.Equal(5, views.Length);
        views[1].GetComponent<Button>().onClick.Invoke();
        s.Run("click TransitionTemplate(Clone)");
        Assert.Equal(new[] { true, false }, views.Take(2).Select(v => v._checkmark.activeSelf));

        CompositionClip3 d = ImageClip(s, Display, 2000);
        Api3.SelectedClips_DragMoveEnd(-200);
        Api3.SelectedClips_DragMoveClip(-1900);
        Assert.True(d.isMisplaced);
        Assert.Equal(expected, Describe());
        Api3.SelectedClips_DragMoveClip(1900);
        Assert.False(d.isMisplaced);
        Assert.Equal(7, TransitionsSystem3.transitions[Display].Count);
        s.AssertNoException();
    }

    [Fact]
    public void MarkerSetters_PresetsAndValues_LockedUnchanged()
    {
        using var s = Editor();
        Api3.AddViewMarkerAtCurrentFrame();
        CompositionClip3 locked = ClipSelection3.selectedClip;
        Api3.Set_Clip_Locked(true);
        Api3.SetCurrentFrame(20);
        Api3.AddViewMarkerAtCurrentFrame();
        CompositionClip3 m = ClipSelection3.selectedClip;
        ShiftClick(s, locked);
        int events = 0;
        UnityAction count = () => events++;
        ApiEvents3.onMarkerCenterOfInterestChanged.AddListener(count);
        var presets = new (CenterOfInterest3, ViewSize3, ViewAlignment3)[]
        {
            (CenterOfInterest3.Actor1, ViewSize3.MediumView, ViewAlignment3.GoldenRatioLeft),
            (CenterOfInterest3.Actor2, ViewSize3.MediumView, ViewAlignment3.GoldenRatioRight),
            (CenterOfInterest3.Display, ViewSize3.MediumCloseUp, ViewAlignment3.Center),
        };
        foreach ((CenterOfInterest3 centre, ViewSize3 size, ViewAlignment3 alignment) in presets)
        {
            Api3.Set_MarkerClip_ViewSetting_SetViewDirection(ViewDirection3.FarLeft);
            Api3.Set_MarkerClip_ViewSetting_CenterOfInterest(centre);
            ViewSetting3 v = m.motionAiParams.viewSetting;
            Assert.Equal((centre, size, ViewDirection3.Straight, alignment), (v.centerOfInterest, v.viewSize, v.viewDirection, v.viewAlignment));
        }
        ApiEvents3.onMarkerCenterOfInterestChanged.RemoveListener(count);
        Assert.Equal(presets.Length, events);

        Api3.Set_MarkerClip_ViewOffset_Height(0.2f);
        Api3.Set_MarkerClip_MotionAi_Stress(0.8f);
        Api3.Set_MotionClip_MotionSetting_Curve(1);
        MotionAiParams3 p = m.motionAiParams;
        Assert.Equal((0.2f, 0.8f, MotionCurveType3.SmoothInOut), (p.viewOffset.height, p.motionAi.stress, p.motionCurveType));
        Assert.Equal((CenterOfInterest3.Studio, 0f), (locked.motionAiParams.viewSetting.centerOfInterest, locked.motionAiParams.viewOffset.height));
        s.AssertNoException();
    }

    [Fact]
    public void ActorSetters_ReachRendererUnderPlayhead()
    {
        using var s = Editor();
        CompositionClip3 clip = ImageClip(s, Actor, 500);
        Material key = Sandbox.Find<MeshRenderer>("Image").material;
        Api3.Set_ActorClip_Keyer_Foreground(0, 0.7f);
        Assert.Equal((0.7f, 0f), (clip.actorParams.actorSettings[0].keyerSettings.foreground, key.GetFloat("_KeyForeground")));
        // The playhead over the clip hands it to the renderer.
        Api3.SetCurrentFrame(600);
        Assert.Equal(0.7f, key.GetFloat("_KeyForeground"));

        Api3.Set_ActorClip_Keyer_EdgeCrop(0, new EdgeCrop3 { left = 0.1f, top = 0.3f, bottom = 0.4f });
        Api3.Set_ActorClip_Color_Saturation(0, 1.3f);
        Api3.Set_ActorClip_Keyer_KeyType(0, ActorKeyType3.Ai);
        Assert.Equal(new[] { 0.1f, 0.3f, 0.4f, 1.3f }, new[] { "_CropLeft", "_CropTop", "_CropBottom", "_Saturation" }.Select(key.GetFloat));
        var input = Sandbox.Find<LiveVideoInput>("VideoInputActor");
        Assert.True(key.GetInt("_KeyType") == 1 && input.useAi);
        Api3.Set_ActorClip_Keyer_KeyType(0, ActorKeyType3.Color);
        Assert.False(input.useAi);

        Transform type = Sandbox.Find<Transform>("Type"), plane = Sandbox.Find<Transform>("Plane");
        MeshFilter mesh = Sandbox.Find<MeshFilter>("Image");
        Api3.Set_ActorClip_VideoLayout((int)ActorVideoLayout3.TwoUpperBody);
        Api3.Set_ActorClip_Base_FitScale(0, 2f);
        Assert.Equal(new[] { 0f, 0.5f, 0f, 0.5f }, mesh.mesh.uv.Select(uv => uv.x));
        Assert.Equal((0.889f, 0.46f, 2f), (mesh.transform.localScale.x, type.localScale.x, plane.localScale.x));
        Api3.Set_ActorClip_VideoLayout((int)ActorVideoLayout3.OneFullBody);
        Assert.Equal(new[] { 0f, 1f, 0f, 1f }, mesh.mesh.uv.Select(uv => uv.x));
        Assert.Equal((1.778f, 1f), (mesh.transform.localScale.x, type.localScale.x));
        s.AssertNoException();
    }

    [Fact]
    public void MediaOverlaySetters_DelayRoundsHalvesToEven()
    {
        using var s = Editor();
        var video = new MediaPoolItem3 { customName = "clip", fileName = "clip.mp4", type = MediaType3.Video, inFrame = 30, outFrame = 150 };
        Api3.CreateClipFromMediaPoolItemAtFrame(Overlay, video, 0);
        CompositionClip3 clip = ClipSelection3.selectedClip;
        Assert.Equal(120, clip.clipParams.duration);
        Api3.Set_MediaClip_Audio_Volume(0.5f);
        Api3.Set_OverlayClip_Opacity(0.4f);
        Api3.Set_OverlayClip_KeyActive(true);
        Assert.Equal((0.5f, 0.4f, true), (clip.mediaAudioParams.volume, clip.overlayParams.opacity, clip.overlayParams.keyActive));
        foreach ((float value, int frames) in new[] { (2.5f, 2), (3.5f, 4), (-1.5f, -2) })
        {
            Api3.Set_MediaClip_Audio_DelayFrames(value);
            Assert.Equal(frames, clip.mediaAudioParams.syncDelayFrames);
        }
        Api3.Set_Clip_Locked(true);
        Api3.Set_OverlayClip_Opacity(1f);
        Api3.Set_MediaClip_Audio_DelayFrames(7f);
        Assert.Equal((0.4f, -2), (clip.overlayParams.opacity, clip.mediaAudioParams.syncDelayFrames));
        s.AssertNoException();
    }

    [Fact]
    public void PlaybackAndKeys_FrameEvents_NotWhileTypingOrLive()
    {
        using var s = Editor();
        var frames = new List<int>();
        UnityAction<int> record = frames.Add;
        ApiEvents3.onFrameChanged.AddListener(record);
        Api3.SetCurrentFrame(42);
        s.Run("key Space", "frames 60");
        Assert.True(TimeBase3.isPlaying && TimeBase3.currentFrame > 95);
        Assert.Equal(Enumerable.Range(42, frames.Count), frames);
        s.Run("key Space");
        int n = frames.Count;
        s.Run("frames 5");
        Assert.True(!TimeBase3.isPlaying && frames.Count == n);
        ApiEvents3.onFrameChanged.RemoveListener(record);
        int end = ProjectSystem3.currentProject.projectSettings.projectDurationFrames;
        Api3.SetCurrentFrame(end - 5);
        Api3.Play();
        s.Run("frames 20");
        Assert.True(TimeBase3.currentFrame == end && !TimeBase3.isPlaying);

        Api3.SetCurrentFrame(0);
        Api3.AddViewMarkerAtCurrentFrame();
        Api3.Play();
        // Keys do nothing while a clicked text field has the focus.
        s.Run("key LeftCommand+I", "click InputProjectName", "key Escape", "key Backspace", "key Space");
        Assert.True(TimeBase3.isPlaying && ClipSelection3.selection.Count == 1 && DialogText == null);
        s.Run("click ButtonProjectInfoCancel", "key Backspace");
        Assert.Contains("delete the selected", DialogText);
        s.Run("click ButtonDialogCancel", "key Escape");
        Assert.False(TimeBase3.isPlaying || ClipSelection3.selection.Count > 0);

        s.Start("live");
        s.Run("key Space", "frames 5");
        Assert.False(TimeBase3.isPlaying);
        s.AssertNoException();
    }

    [Fact]
    public void MediaPool_Import_Deselect_DeleteSelected()
    {
        // The editor opened after a live session: the mode is still Live until the scene init sets it.
        Api3.applicationMode = ApplicationMode.Live;
        using var s = Editor();
        string png = s.Png("logo.png", 64, 32, new Color32(0, 0, 255, 255));
        s.Run("click MenuMedia", "click Menu_Import_Image", "answer");
        Assert.Empty(MediaFileHandler3.GetMediaItems());
        s.Run("click MenuMedia", "click Menu_Import_Image", "answer " + png);
        MediaPoolItem3 item = Assert.Single(MediaFileHandler3.GetMediaItems());
        string copy = Path.Combine(s.project, "Media", "logo.png");
        Assert.True(File.Exists(copy));
        bool Checked() => Views<UiMediaPoolItem3>().Single().transform.Find("Checkmark").gameObject.activeSelf;

        s.Run("key Backspace");
        Assert.Single(MediaFileHandler3.GetMediaItems());
        s.Run("click logo");
        Assert.True(Api3.selectedMediaPoolItem == item && Checked());
        s.Run("key Escape");
        Assert.False(Api3.selectedMediaPoolItem != null || item.isSelected || Checked());

        s.Run("click logo", "key Backspace");
        Assert.Empty(MediaFileHandler3.GetMediaItems());
        Assert.False(Api3.selectedMediaPoolItem != null || File.Exists(copy) || Views<UiMediaPoolItem3>().Length > 0);
        // A row's own Delete button removes its item.
        s.Run("click MenuMedia", "click Menu_Import_Image", "answer " + png, "click ButtonDelete");
        Assert.Empty(MediaFileHandler3.GetMediaItems());
        s.AssertNoException();
    }

    [Fact]
    public void Lighting_StoredAndApplied()
    {
        using var s = Editor();
        Assert.True(Sandbox.Active("ShadowActor1") && !Sandbox.Active("LightRig"));
        Api3.SetCastShadows(false);
        Api3.SetShowLightRig(true);
        Assert.True(!Sandbox.Active("ShadowActor1") && !Sandbox.Active("ShadowActor2") && Sandbox.Active("LightRig"));
        Api3.QuickSave();

        s.Start("editor");
        ProjectSettings3 settings = ProjectSystem3.currentProject.projectSettings;
        Assert.Equal((false, true), (settings.castShadows, settings.showLightRig));
        Assert.True(!Sandbox.Active("ShadowActor2") && Sandbox.Active("LightRig"));
        Api3.SetCastShadows(true);
        Assert.True(Sandbox.Active("ShadowActor2"));
        s.AssertNoException();
    }

    [Fact]
    public void SampleClips_InProjectAndOnTimeline()
    {
        using var s = new Sandbox();
        Environment.SetEnvironmentVariable("VS_SAMPLE_CLIPS", "1");
        try { s.Start("editor"); }
        finally { Environment.SetEnvironmentVariable("VS_SAMPLE_CLIPS", null); }
        Assert.Equal(new[] { 0, 5, 5, 5, 5, 5 }, ProjectSystem3.currentProject.clips.OrderBy(c => c.Key).Select(c => c.Value.Count));
        UiTimelineClip3[] views = Views<UiTimelineClip3>();
        Assert.Equal(25, views.Length);
        Assert.Contains(views, v => v.name == "Actor 3" && v.transform.localPosition.x == 600f);
        s.Run("frames 10");
        s.AssertNoException();
    }
}
