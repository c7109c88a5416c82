/*
 * Drives the editor scene end to end with xUnit tests and checks the results. Each test starts a
 * Sandbox in the editor scene, then acts through Api3 calls and through script steps given to Run:
 * clicks, drags at screen coordinates, key presses, typing into named fields, answering file
 * dialogs and stepping frames. It then checks the current project's clip lists, the timeline and
 * media-pool views, dialogs, renderer materials and the project written by a save. The private
 * helpers all read static editor state: clips by type, a clip's timeline view by uid, and the
 * active components found through EngineHost.Objects. Several tests call Start again partway
 * through to check what survives a reload of the scene. Each test keeps its Sandbox in a using
 * declaration and ends with AssertNoException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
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

/// <summary>The editor: new clips, dragging, transitions, inspector panels, playback and keys, media pool, lighting, sample clips.</summary>
public class EditorTests
{
    /// <summary>
    /// Returns the project's own list for that type as it is at the time of the call. After an
    /// undo, tests call this again rather than keeping earlier clip references.
    /// </summary>
    private static List<CompositionClip3> Clips(CompositionClipType3 type) => ProjectSystem3.currentProject.clips[type];

    /// <summary>
    /// Reports whether the named child of the clip's timeline view (such as Selected, Locked or
    /// Inactive) is set active itself, whatever its parents are. A missing child makes Find return
    /// null, and the call then throws.
    /// </summary>
    private static bool Shows(CompositionClip3 clip, string part) => UiTimeline3.timelineClips[clip.uid].transform.Find(part).gameObject.activeSelf;

    /// <summary>
    /// Takes the first T on each object that is active in the hierarchy, in EngineHost.Objects
    /// order, so hidden views are not counted.
    /// </summary>
    private static T[] Views<T>() where T : Component => EngineHost.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(v => v != null).ToArray();

    /// <summary>
    /// Gives null while the dialog viewport is inactive, which lets a test assert that no dialog
    /// opened.
    /// </summary>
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
        // Imports the 32×18 red image only while the pool is empty, so later calls reuse pool item
        // 0. A test that has emptied the pool gets a fresh import.
        if (MediaFileHandler3.GetMediaItems().Count == 0)
            MediaFileHandler3.ImportMediaFileAndAddToMediaPool(s.Png("red.png", 32, 18, new Color32(255, 0, 0, 255)), MediaType3.Image, null);
        // The new clip is read back from the selection; the first test checks that creating a clip
        // selects it.
        Api3.CreateClipFromMediaPoolItemAtFrame(type, MediaFileHandler3.GetMediaItems()[0], frame);
        return ClipSelection3.selectedClip;
    }

    private static CompositionClip3 Named(ProjectData3 project, CompositionClipType3 type, string name) => project.clips[type].Single(c => c.clipParams.name == name);

    private static string Field(string name) => Sandbox.Shown<TMP_InputField>(name).text;

    private static void ShiftClick(Sandbox s, CompositionClip3 clip)
    {
        // With LeftShift held, the direct click on the view adds the clip to the selection, as the
        // drag test uses to hold two clips. One frame is then run before the next step.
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

        // The clip is named after the file without its extension and gets a default length of 300
        // frames. It becomes the only selected clip, taking the selection from the marker.
        CompositionClip3 clip = ImageClip(s, Display, 50);
        Assert.Same(clip, Assert.Single(Clips(Display)));
        Assert.Equal(("red", 50, 300), (clip.clipParams.name, clip.clipParams.startFrame, clip.clipParams.duration));
        Assert.Equal(new[] { clip }, ClipSelection3.selection);
        Assert.False(Shows(marker, "Selected"));

        // Clicking a marker's view selects it, the playhead goes there.
        Api3.SetCurrentFrame(0);
        s.Run("click M");
        Assert.True(ClipSelection3.selectedClip == marker && TimeBase3.currentFrame == 100);

        // Two undos take back the two creations in reverse order: first the image clip, then the
        // marker. After that no clips, views or selection remain.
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
        // At one pixel per frame, dropping the view at x 255 sets the start to 255 − 200 = 55.
        // Dropping the end handle at 266 sets the end to 66, so the length goes from 300 to 66 −
        // 55 = 11.
        s.Run("drag red 255 240", "drag red End 266 240");
        Assert.Equal((55, 11), (p.startFrame, p.duration));
        // A step down to the minimum of 10 frames is dropped whole, from either end.
        s.Run("drag red End 265 240", "drag red Start 256 240");
        // End at 265 would leave 65 − 55 = 10 frames, and Start at 256 would leave 66 − 56 = 10.
        // Both drags are rejected, so 55 and 11 remain.
        Assert.Equal((55, 11), (p.startFrame, p.duration));
        s.Run("drag red Start 235 240");
        // Start at 235 gives frame 35 while the end stays at 66, so the length becomes 66 − 35 =
        // 31.
        Assert.Equal((35, 31), (p.startFrame, p.duration));
        var view = (RectTransform)UiTimeline3.timelineClips[a.uid].transform;
        // The view's local x equals its start frame and its width its length. The end handle sits
        // at world x 200 + 66 = 266.
        Assert.Equal((35f, 31f, 266f), (view.localPosition.x, view.sizeDelta.x, view.Find("red End").position.x));
        s.Run("drag red 100 240");
        // A drop at x 100 would mean frame −100; the start is clamped to 0 and the length kept.
        Assert.Equal((0, 31), (p.startFrame, p.duration));
        UndoHandler.Undo();
        // The clip is read again from the project after the undo, and a refers to that object from
        // here on.
        a = Clips(Display)[0];
        Assert.Equal((35, 31), (a.clipParams.startFrame, a.clipParams.duration));

        // Locked clips don't change; the others do.
        ClipSelection3.Select(a);
        Api3.Set_Clip_Locked(true);
        Assert.True(Shows(a, "Locked"));
        CompositionClip3 b = ImageClip(s, Display, 1000);
        ShiftClick(s, a);
        Api3.Set_Clip_Name("Z");
        // Dragging the locked clip's view to x 245 (+10 frames) leaves a where it is but moves the
        // other selected clip b from 1000 to 1010. Dropping b's end at 1520 puts its end at frame
        // 1320, so b's length becomes 1320 − 1010 = 310. The rename and the deactivation also
        // reach only b.
        s.Run("drag red 245 240", "drag Z End 1520 240");
        Api3.Set_Clip_Active(false);
        Assert.Equal(("red", 35, 31, true), (a.clipParams.name, a.clipParams.startFrame, a.clipParams.duration, a.clipParams.isActive));
        Assert.Equal(("Z", 1010, 310, false), (b.clipParams.name, b.clipParams.startFrame, b.clipParams.duration, b.clipParams.isActive));
        // A deactivated clip shows its Inactive badge, and its media player object is switched
        // off.
        Assert.True(Shows(b, "Inactive") && !MediaPlayerHandler3.mediaPlayers[b.uid].gameObject.activeSelf);

        // Delete asks; confirm deletes the unlocked clip.
        Api3.DeleteSelectedClips();
        Assert.Contains("delete the selected", DialogText);
        s.Run("click ButtonDialogCancel");
        Assert.Equal(2, Clips(Display).Count);
        Api3.DeleteSelectedClips();
        s.Run("click ButtonDialogConfirm");
        // Along with the clip, its timeline view, its media player entry and the whole selection
        // are gone.
        Assert.Equal(new[] { a }, Clips(Display));
        Assert.False(UiTimeline3.timelineClips.ContainsKey(b.uid) || MediaPlayerHandler3.mediaPlayers.ContainsKey(b.uid) || ClipSelection3.selection.Count > 0);
        UndoHandler.Undo();
        Assert.Equal(2, Clips(Display).Count);
        Api3.DeleteSelectedClips();
        // After the undo brings b back, Delete must open no dialog. Adding an event marker must
        // show a not-implemented message and add no marker.
        Assert.Null(DialogText);
        Api3.AddEventMarkerAtCurrentFrame();
        Assert.True(DialogText.Contains("not implemented") && Clips(Marker).Count == 0);

        ClipSelection3.Select(Clips(Display)[0]);
        // Once the remaining clip is unlocked, renaming it takes effect.
        Api3.Set_Clip_Locked(false);
        Api3.Set_Clip_Name("Y");
        Assert.Equal("Y", Clips(Display)[0].clipParams.name);

        // A pool row dropped on the Display row at frame 120 becomes a clip there; off the timeline
        // or on a row without media nothing is made.
        s.Run("drag MediaItem(Clone) 100 240", "drag MediaItem(Clone) 320 300", "drag MediaItem(Clone) 320 240");
        Api3.QuickSave();
        ProjectData3 saved = s.Saved();
        // Only the last of the three drops makes a clip, at x 320, which is frame 120. The saved
        // Display starts are a at 35, b at 1010 (restored by the undo) and the new clip at 120,
        // and nothing lands in Motion.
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
        // Transitions are recomputed from the clip frames after c is given a 20-frame start and a
        // 30-frame end.
        ApiEvents3.Do_UpdateTransitions();
        string Describe() => string.Join(" ", TransitionsSystem3.transitions[Display].Select(t => $"{t.type}:{t.startFrame}-{t.endFrame}"));
        // a spans 0–300 and b spans 250–550, so their overlap 250–300 becomes one cross
        // transition. The other ends with no user frames give zero-length entries at 0 and 550. c
        // (1000–1300) gets 1000–1020 and 1270–1300, its end listed before its start.
        const string expected = "Cross:250-300 Start:0-0 End:550-550 End:1270-1300 Start:1000-1020";
        Assert.Equal(expected, Describe());
        // The 50-frame cross is recorded both as a's end transition and as b's start transition.
        Assert.Equal((50, 50, 20, 30), (a.clipParams.endTransitionFrames, b.clipParams.startTransitionFrames, c.clipParams.startTransitionFrames, c.clipParams.endTransitionFrames));

        // One view per transition; a click marks it alone.
        UiTransitionClip[] views = Views<UiTransitionClip>();
        Assert.Equal(5, views.Length);
        views[1].GetComponent<Button>().onClick.Invoke();
        s.Run("click TransitionTemplate(Clone)");
        // The second view's button is invoked, then a view named TransitionTemplate(Clone) is
        // clicked. Afterwards only the first view is checked, so a new click clears the earlier
        // mark.
        Assert.Equal(new[] { true, false }, views.Take(2).Select(v => v._checkmark.activeSelf));

        CompositionClip3 d = ImageClip(s, Display, 2000);
        // Pulling d's end back by 200 leaves 2000–2100. Moving it by −1900 puts it at 100–200,
        // overlapping a; d is flagged misplaced and the transition list stays unchanged.
        Api3.SelectedClips_DragMoveEnd(-200);
        Api3.SelectedClips_DragMoveClip(-1900);
        Assert.True(d.isMisplaced);
        Assert.Equal(expected, Describe());
        Api3.SelectedClips_DragMoveClip(1900);
        Assert.False(d.isMisplaced);
        // Back at 2000–2100, d adds a zero-length start and end: 5 + 2 = 7 transitions.
        Assert.Equal(7, TransitionsSystem3.transitions[Display].Count);
        // A clip that starts where the last ends only touches it: an end and a start, no cross.
        CompositionClip3 e = ImageClip(s, Display, d.clipParams.endFrame);
        Assert.Equal(2100, e.clipParams.startFrame);
        // e starts at d's end, 2100, and runs its default 300 frames to 2400. The two clips only
        // touch, so d's end and start are followed by e's end and start, with no cross between
        // them.
        Assert.EndsWith("End:2100-2100 Start:2000-2000 End:2400-2400 Start:2100-2100", Describe());
        s.AssertNoException();
    }

    [Fact]
    public void MarkerPanel_PresetsValuesAndCurve_LockedUnchanged_Saved()
    {
        using var s = Editor();
        // A motion clip as project files hold it (the sample clips have none a user can select).
        Clips(Motion).Add(new CompositionClip3 { uid = "move", clipType = Motion, clipParams = new ClipParams3 { name = "Move", duration = 100 }, motionAiParams = new MotionAiParams3() });
        Api3.QuickSave();
        // Saving and starting the editor again makes the hand-added motion clip part of the
        // project the editor opens.
        s.Start("editor");
        // Each M key press adds a marker, which the following steps rename. The first, at frame 0,
        // is named Fixed and locked. The second, at frame 20, is named View and stays selected as
        // m.
        s.Run("key M", "type InputClipName Fixed", "click ToggleClipLocked");
        Api3.SetCurrentFrame(20);
        s.Run("key M", "type InputClipName View");
        CompositionClip3 m = ClipSelection3.selectedClip;
        int events = 0;
        UnityAction count = () => events++;
        ApiEvents3.onMarkerCenterOfInterestChanged.AddListener(count);
        var presets = new (CenterOfInterest3, ViewSize3, ViewAlignment3)[]
        {
            (CenterOfInterest3.Actor1, ViewSize3.MediumView, ViewAlignment3.GoldenRatioLeft),
            (CenterOfInterest3.Actor2, ViewSize3.MediumView, ViewAlignment3.GoldenRatioRight),
            (CenterOfInterest3.Display, ViewSize3.MediumCloseUp, ViewAlignment3.Center),
        };
        // Each centre-of-interest button is clicked after the direction is set to FarLeft. It must
        // apply its own size and alignment, reset the direction to Straight, check those buttons
        // and raise one change event, so the count equals the number of presets.
        foreach ((CenterOfInterest3 centre, ViewSize3 size, ViewAlignment3 alignment) in presets)
        {
            s.Run("click ButtonViewDirectionFarLeft", "click ButtonCenterOfInterest" + centre);
            ViewSetting3 v = m.motionAiParams.viewSetting;
            Assert.Equal((centre, size, ViewDirection3.Straight, alignment), (v.centerOfInterest, v.viewSize, v.viewDirection, v.viewAlignment));
            Assert.True(Sandbox.Checkmark("ButtonViewSize" + size).enabled && Sandbox.Checkmark("ButtonViewDirectionStraight").enabled && Sandbox.Checkmark("ButtonViewAlignment" + alignment).enabled);
        }
        ApiEvents3.onMarkerCenterOfInterestChanged.RemoveListener(count);
        Assert.Equal(presets.Length, events);

        // CloseUp, height 0.2 and strength 0.5 go to View. Clicking Move selects the motion clip,
        // so the SmoothInOut curve is applied to it.
        s.Run("click ButtonViewSizeCloseUp", "type InputHeight 0.2", "type InputStrength 0.5", "click Move", "click ButtonCurveSmoothInOut");
        // The locked marker keeps its values and the panel shows them again.
        s.Run("click Fixed", "type InputHeight 0.3", "click ButtonViewSizeCloseUp");
        // Fixed still shows the height 0 and LargeView it had when it was locked, and the saved
        // file holds the same values.
        Assert.True(Field("InputHeight") == "0" && Sandbox.Checkmark("ButtonViewSizeLargeView").enabled);
        s.Run("key LeftCommand+S");
        ProjectData3 saved = s.Saved();
        MotionAiParams3 p = Named(saved, Marker, "View").motionAiParams, locked = Named(saved, Marker, "Fixed").motionAiParams;
        Assert.Equal((ViewSize3.CloseUp, 0.2f, 0.5f), (p.viewSetting.viewSize, p.viewOffset.height, p.motionAi.strength));
        Assert.Equal((ViewSize3.LargeView, 0f), (locked.viewSetting.viewSize, locked.viewOffset.height));
        Assert.Equal(MotionCurveType3.SmoothInOut, Named(saved, Motion, "Move").motionAiParams.motionCurveType);
        s.AssertNoException();
    }

    [Fact]
    public void ActorPanel_ReachesRendererUnderPlayheadAndAiInput_PerActor_Saved()
    {
        using var s = Editor();
        CompositionClip3 clip = ImageClip(s, Actor, 500);
        Material key = Sandbox.Find<MeshRenderer>("Image").material;
        s.Run("click red", "type InputForeground 0.7");
        // The foreground value is stored in actorSettings[0] at once. The material keeps 0 until
        // the playhead is moved into the clip, which spans 500–800 at the default length.
        Assert.Equal((0.7f, 0f), (clip.actorParams.actorSettings[0].keyerSettings.foreground, key.GetFloat("_KeyForeground")));
        // The playhead over the clip hands it to the renderer.
        Api3.SetCurrentFrame(600);
        Assert.Equal(0.7f, key.GetFloat("_KeyForeground"));

        s.Run("type InputCropLeft 0.1", "type InputCropTop 0.3", "type InputCropBottom 0.4", "type InputBrightness 0.2", "click ButtonKeyTypeAi");
        // Each crop and colour field drives its own shader float. Choosing AI keying sets _KeyType
        // to 1 and turns on useAi for the actor's video input.
        Assert.Equal(new[] { 0.1f, 0.3f, 0.4f, 0.2f }, new[] { "_CropLeft", "_CropTop", "_CropBottom", "_Brightness" }.Select(key.GetFloat));
        Assert.True(key.GetInt("_KeyType") == 1 && Sandbox.Find<LiveVideoInput>("VideoInputActor").useAi);
        s.Run("click ButtonActor2", "type InputBodySize 1.5");
        // After switching to actor 2, the panel shows that actor's brightness of 0. Body size 1.5
        // goes to actorSettings[1], so actor 1 keeps 1.
        Assert.Equal(("0", 1f), (Field("InputBrightness"), clip.actorParams.actorSettings[0].baseSettings.bodySize));

        Transform type = Sandbox.Find<Transform>("Type"), plane = Sandbox.Find<Transform>("Plane");
        MeshFilter mesh = Sandbox.Find<MeshFilter>("Image");
        s.Run("click ButtonVideoLayoutTwoUpperBody", "click ButtonActor1", "type InputFitScale 2");
        // The two-upper-body layout gives actor 1 the left half of the video (UV x from 0 to 0.5).
        // The image is 0.889 wide, half of 1.778, and the plane takes the fit scale of 2.
        Assert.Equal(new[] { 0f, 0.5f, 0f, 0.5f }, mesh.mesh.uv.Select(uv => uv.x));
        Assert.Equal((0.889f, 0.46f, 2f), (mesh.transform.localScale.x, type.localScale.x, plane.localScale.x));
        s.Run("click ButtonVideoLayoutOneFullBody");
        // The full-body layout uses the whole width (UV x from 0 to 1) and restores the 1.778
        // width.
        Assert.Equal(new[] { 0f, 1f, 0f, 1f }, mesh.mesh.uv.Select(uv => uv.x));
        Assert.Equal((1.778f, 1f), (mesh.transform.localScale.x, type.localScale.x));
        s.Run("key LeftCommand+S");
        ActorParams3 saved = s.Saved().clips[Actor].Single().actorParams;
        ActorSettings3 first = saved.actorSettings[0];
        // The save keeps the last layout, actor 1's brightness, crop bottom and fit scale, and
        // actor 2's body size.
        Assert.Equal((ActorVideoLayout3.OneFullBody, ActorKeyType3.Ai, 0.2f, 0.4f, 2f, 1.5f), (saved.videoLayout, first.keyerSettings.keyType,
            first.colorSettings.brightness, first.keyerSettings.edgeCrop.bottom, first.baseSettings.fitScale, saved.actorSettings[1].baseSettings.bodySize));
        s.AssertNoException();
    }

    [Fact]
    public void MediaOverlayPanels_DelayRoundsHalvesToEven_NoAudioForImages_LockedUnchanged_Saved()
    {
        using var s = Editor();
        ImageClip(s, Display, 0);
        // An image clip opens the display inspector without the audio group.
        Assert.True(Sandbox.Active("InspectorDisplayClipViewport") && !Sandbox.Active("GroupAudio"));
        var video = new MediaPoolItem3 { customName = "clip", fileName = "clip.mp4", type = MediaType3.Video, inFrame = 30, outFrame = 150 };
        Api3.CreateClipFromMediaPoolItemAtFrame(Overlay, video, 0);
        CompositionClip3 clip = ClipSelection3.selectedClip;
        // The clip length is the item's out frame minus its in frame: 150 − 30 = 120.
        Assert.Equal(120, clip.clipParams.duration);
        s.Run("click clip", "type InputVolume 0.5", "type InputOpacity 0.4", "click ToggleKeyActive");
        Assert.Equal((0.5f, 0.4f, true), (clip.mediaAudioParams.volume, clip.overlayParams.opacity, clip.overlayParams.keyActive));
        // Typed delays are rounded to whole frames, with halves going to the even neighbour: 2.5 →
        // 2, 3.5 → 4, −1.5 → −2.
        foreach ((string value, string frames) in new[] { ("2.5", "2"), ("3.5", "4"), ("-1.5", "-2") })
        {
            s.Run("type InputDelayFrames " + value);
            Assert.Equal(frames, Field("InputDelayFrames"));
        }
        s.Run("click ToggleClipLocked", "type InputOpacity 1", "type InputDelayFrames 7");
        // After locking, the opacity and delay fields go back to the stored 0.4 and −2, and the
        // save holds these values.
        Assert.Equal(("0.4", "-2"), (Field("InputOpacity"), Field("InputDelayFrames")));
        s.Run("key LeftCommand+S");
        CompositionClip3 saved = Named(s.Saved(), Overlay, "clip");
        Assert.Equal((0.5f, 0.4f, true, -2), (saved.mediaAudioParams.volume, saved.overlayParams.opacity, saved.overlayParams.keyActive, saved.mediaAudioParams.syncDelayFrames));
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
        // The listener is added before the jump to 42, so that jump is the first event. The range
        // check then requires one event per frame, consecutive and with no gaps, while 60 frames
        // are played.
        s.Run("key Space", "frames 60");
        Assert.True(TimeBase3.isPlaying && TimeBase3.currentFrame > 95);
        Assert.Equal(Enumerable.Range(42, frames.Count), frames);
        s.Run("key Space");
        int n = frames.Count;
        s.Run("frames 5");
        // A second Space pauses playback; five more frames add no events.
        Assert.True(!TimeBase3.isPlaying && frames.Count == n);
        ApiEvents3.onFrameChanged.RemoveListener(record);
        int end = ProjectSystem3.currentProject.projectSettings.projectDurationFrames;
        Api3.SetCurrentFrame(end - 5);
        Api3.Play();
        s.Run("frames 20");
        // Starting 5 frames before the project end, playback stops on the last frame within 20
        // frames and does not run past it.
        Assert.True(TimeBase3.currentFrame == end && !TimeBase3.isPlaying);

        Api3.SetCurrentFrame(0);
        Api3.AddViewMarkerAtCurrentFrame();
        Api3.Play();
        // Keys do nothing while a clicked text field has the focus.
        s.Run("key LeftCommand+I", "click InputProjectName", "key Escape", "key Backspace", "key Space");
        // While the project-name field has focus, Escape, Backspace and Space change nothing:
        // playback continues, the marker stays selected and no dialog opens.
        Assert.True(TimeBase3.isPlaying && ClipSelection3.selection.Count == 1 && DialogText == null);
        // Once the info panel is closed, Backspace reaches the editor again and asks before
        // deleting.
        s.Run("click ButtonProjectInfoCancel", "key Backspace");
        Assert.Contains("delete the selected", DialogText);
        s.Run("click ButtonDialogCancel", "key Escape");
        // After the dialog is cancelled, Escape leaves playback stopped and nothing selected.
        Assert.False(TimeBase3.isPlaying || ClipSelection3.selection.Count > 0);

        s.Start("live");
        s.Run("key Space", "frames 5");
        // In the live scene, Space does not start playback.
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
        // An answer with no path cancels the file dialog, and nothing is imported.
        Assert.Empty(MediaFileHandler3.GetMediaItems());
        s.Run("click MenuMedia", "click Menu_Import_Image", "answer " + png);
        MediaPoolItem3 item = Assert.Single(MediaFileHandler3.GetMediaItems());
        string copy = Path.Combine(s.project, "Media", "logo.png");
        // Importing copies the file into the project's Media folder.
        Assert.True(File.Exists(copy));
        bool Checked() => Views<UiMediaPoolItem3>().Single().transform.Find("Checkmark").gameObject.activeSelf;

        s.Run("key Backspace");
        // Backspace with no pool item selected deletes nothing.
        Assert.Single(MediaFileHandler3.GetMediaItems());
        s.Run("click logo");
        Assert.True(Api3.selectedMediaPoolItem == item && Checked());
        s.Run("key Escape");
        // Escape clears the selected item, its isSelected flag and the checkmark on its row.
        Assert.False(Api3.selectedMediaPoolItem != null || item.isSelected || Checked());

        s.Run("click logo", "key Backspace");
        // Deleting the selected item also removes its copied file and its row.
        Assert.Empty(MediaFileHandler3.GetMediaItems());
        Assert.False(Api3.selectedMediaPoolItem != null || File.Exists(copy) || Views<UiMediaPoolItem3>().Length > 0);
        // A row's own Delete button removes its item.
        s.Run("click MenuMedia", "click Menu_Import_Image", "answer " + png, "click ButtonDelete");
        Assert.Empty(MediaFileHandler3.GetMediaItems());
        s.AssertNoException();
    }

    [Fact]
    public void LightingPanel_StoredAndApplied()
    {
        using var s = Editor();
        // A new project shows the actor shadows and hides the light rig.
        Assert.True(Sandbox.Active("ShadowActor1") && !Sandbox.Active("LightRig"));
        s.Run("click MenuSettings", "click Menu_Settings_Edit_Lighting", "click ToggleCastShadows", "click ToggleShowLightRig");
        Assert.True(!Sandbox.Active("ShadowActor1") && !Sandbox.Active("ShadowActor2") && Sandbox.Active("LightRig"));
        s.Run("key LeftCommand+S");
        ProjectSettings3 saved = s.Saved().projectSettings;
        Assert.Equal((false, true), (saved.castShadows, saved.showLightRig));

        s.Start("editor");
        // After a save and a restart, the shadows stay off and the rig stays shown, so the
        // lighting settings are loaded with the project.
        Assert.True(!Sandbox.Active("ShadowActor2") && Sandbox.Active("LightRig"));
        s.Run("click MenuSettings", "click Menu_Settings_Edit_Lighting");
        // Reopening the panel shows the stored value: cast shadows off.
        Assert.False(Sandbox.Find<Toggle>("ToggleCastShadows").isOn);
        s.Run("click ToggleCastShadows");
        Assert.True(Sandbox.Active("ShadowActor2"));
        // Undo restores the setting and closes the panel that showed the undone value.
        s.Run("key LeftCommand+Z");
        Assert.False(Sandbox.Active("ShadowActor2") || Sandbox.Active("ToggleCastShadows"));
        s.AssertNoException();
    }

    [Fact]
    public void SampleClips_InProjectAndOnTimeline()
    {
        using var s = new Sandbox();
        // The variable is process-wide, so it is cleared in finally even if Start throws, and
        // later tests start without sample clips.
        Environment.SetEnvironmentVariable("VS_SAMPLE_CLIPS", "1");
        try { s.Start("editor"); }
        finally { Environment.SetEnvironmentVariable("VS_SAMPLE_CLIPS", null); }
        // Ordered by type, the first type has no clips and each of the other five has five, giving
        // the 25 views counted next.
        Assert.Equal(new[] { 0, 5, 5, 5, 5, 5 }, ProjectSystem3.currentProject.clips.OrderBy(c => c.Key).Select(c => c.Value.Count));
        UiTimelineClip3[] views = Views<UiTimelineClip3>();
        Assert.Equal(25, views.Length);
        // At one pixel per frame, a local x of 600 means Actor 3 starts at frame 600.
        Assert.Contains(views, v => v.name == "Actor 3" && v.transform.localPosition.x == 600f);
        s.Run("frames 10");
        s.AssertNoException();
    }
}
