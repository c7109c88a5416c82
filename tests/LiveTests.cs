/*
 * Drives the live scene, and for one test the editor scene, through a Sandbox that starts a scene,
 * replays scripted commands such as "key", "click", "type" and "frames", and then asserts camera
 * poses, UI state, saved project data and the last messages a DeckDevice received. The helpers at
 * the top turn object names into scene objects, camera positions, button labels, texture pixels
 * and deck arguments, so each test reads as input followed by checks. Expected camera positions
 * are worked out by hand from a 60° vertical field of view rather than read back from the code
 * under test. The tests read static state such as ProjectSystem3.currentProject and
 * LiveCameraControl4.cameraIndex directly, and the video input test puts its environment variables
 * back in a finally block so that later tests see no devices.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Klak.Ndi;
using Klak.Syphon;
using StandIns;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VirtualStudio3.Actor3;
using VirtualStudio3.Base3;
using VirtualStudio3.Composition3;
using VirtualStudio3.MotionAi3;
using VirtualStudio3.Project3;
using VirtualStudio3.Timing3;
using VS4;
using VS4.VideoIn;
using Xunit;
using static Sandbox;
using VideoInputType = VS4.VideoIn.VideoInputType;

/// <summary>Live mode and its public calls: views, speed and hold, settings panels, video inputs (with the actor input's AI cut-out), video out, the deck, motion AI (also its editor half).</summary>
public class LiveTests
{
    // By hand: the target quad's centre, moved back until its height fills 60°.
    private static readonly Vector3 _studioLarge = new Vector3(0, 2.4f, 1 - 4.8f / (2 * Mathf.Tan(Mathf.PI / 6)));
    /// <summary>
    /// The same rule as the studio pose, for a 1.2 high frame centred at x -1, y 1.3 on the plane z
    /// 0: 1.2 / (2·tan 30°) ≈ 1.04, so z ≈ -1.04. The motion AI test reads the same value back as
    /// boomLength.
    /// </summary>
    private static readonly Vector3 _actor1Medium = new Vector3(-1, 1.3f, -1.2f / (2 * Mathf.Tan(Mathf.PI / 6)));

    /// <summary>
    /// Views are zero-based: key AlphaN, ButtonCamN, PreviewCameraN and the label "CAM N" all
    /// belong to View(N-1).
    /// </summary>
    private static CompositionClip3 View(int i) => ProjectSystem3.currentProject.liveSetting.viewSettingsClips[i];
    /// <summary>
    /// This swaps in a whole new ViewSetting3, so direction and alignment go back to their
    /// defaults. That is why ViewKey sets FarLeft only after calling it.
    /// </summary>
    private static void FrameView(int i, CenterOfInterest3 centre) =>
        View(i).motionAiParams.viewSetting = new ViewSetting3 { centerOfInterest = centre, viewSize = ViewSize3.MediumView };

    private static Vector3 Pos(string camera) => Sandbox.Find<Camera>(camera).transform.position;
    /// <summary>
    /// Uses straight-line distance with a strict less-than, and the default tolerance is 1 cm.
    /// </summary>
    private static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, got {actual}");

    /// <summary>
    /// Finds objects whether they are active or not, since callers assert activeSelf on what it
    /// returns. First throws when no object has that name.
    /// </summary>
    private static GameObject Go(string name) => EngineHost.Objects.First(g => g.name == name);
    /// <summary>
    /// The hold state is read from the stop button's Checkmark child being active, not from any
    /// flag in the camera control.
    /// </summary>
    private static bool Held => Go("ButtonStop").transform.Find("Checkmark").gameObject.activeSelf;
    private static string Label(string button) => Go(button).transform.Find("Label").GetComponent<TMP_Text>().text;

    /// <summary>
    /// The last message the deck got under that key, and that message's last argument as a string.
    /// Gives null when nothing was sent under the key yet, so Until keeps waiting.
    /// </summary>
    private static string DeckArg(DeckDevice deck, string key) => deck.Last(key)?.args.Last() as string;
    /// <summary>
    /// Copies the whole render texture into a new Texture2D and indexes row-major as y·width + x.
    /// Unity's GetPixels32 counts rows from the bottom, so y is measured from the bottom edge.
    /// RenderTexture.active stays pointed at t afterwards.
    /// </summary>
    private static Color32 Pixel(RenderTexture t, int x, int y)
    {
        RenderTexture.active = t;
        var tex = new Texture2D(t.width, t.height);
        tex.ReadPixels(new Rect(0, 0, t.width, t.height), 0, 0);
        return tex.GetPixels32()[y * t.width + x];
    }

    /// <summary>
    /// Reads a private render texture field of LiveVideoInput by name, so renaming that field
    /// breaks these tests at run time, not at compile time.
    /// </summary>
    private static RenderTexture Rt(LiveVideoInput input, string field) =>
        (RenderTexture)typeof(LiveVideoInput).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(input);

    [Fact]
    public void OpenLive_NamesViewsPlacesPreviewsAndSavesOnceAfterFirstMove()
    {
        using var s = new Sandbox();
        using var deck = new DeckDevice();
        string version = Path.Combine(s.project, "Versions", "version1.json");
        s.Start("live");
        // A hold before the first view is chosen does not end the start sweep.
        s.Run("key Escape", "frames 200");
        // A hold pressed during the start sweep still lets the splash close within 200 frames, but
        // the version file does not exist yet.
        Assert.False(Go("SplashViewport").activeSelf || File.Exists(version));
        // After 460 frames in all the first move has happened and the project has been saved once,
        // with the view names in it.
        s.Run("frames 260");
        Assert.Contains("\"CAM 8\"", File.ReadAllText(version));
        for (int i = 1; i <= 8; i++)
            Near(_studioLarge, Pos("PreviewCamera" + i));
        // The deck hears the eight default labels "CAM 1" to "CAM 8" for indices 0 to 7, and live
        // and display both report active.
        s.Until(() => Enumerable.Range(0, 8).All(i => DeckArg(deck, "/viewpoint/text " + i) == "CAM " + (i + 1))
                         && DeckArg(deck, "/live/state") == "active" && DeckArg(deck, "/display/state") == "active");

        // Deleting the file and moving again shows that the save happens only once: a later move
        // does not write it back.
        File.Delete(version);
        s.Run("key Alpha2", "frames 200");
        Assert.False(File.Exists(version));
        s.AssertNoException();

        // As at the program's first start, no project is open.
        ProjectSystem3.currentProjectInfo = null;
        // With no project info and a project path that does not exist, starting live falls back to
        // the projects manager scene.
        s.Start("live", Path.Combine(s.root, "missing"));
        Assert.Equal("2-ProjectsManager", SceneManager.GetActiveScene().name);
        s.AssertNoException();
    }

    [Fact]
    public void ViewKey_WaitsThenMoves_SecondPressCuts()
    {
        using var s = new Sandbox();
        s.StartLive();
        FrameView(1, CenterOfInterest3.Actor1);
        View(1).motionAiParams.viewSetting.viewDirection = ViewDirection3.FarLeft;
        FrameView(2, CenterOfInterest3.Actor1);
        FrameView(4, CenterOfInterest3.Actor2);
        // One press starts a wait. After 5 frames the camera has not moved, index 0 is still live
        // and ButtonCam3 is yellow.
        s.Run("key Alpha3", "frames 5");
        Near(_studioLarge, Pos("MainCamera"), 0.001f);
        Assert.Equal((Color.yellow, 0), (Checkmark("ButtonCam3").color, LiveCameraControl4.cameraIndex));
        // By frame 15 the switch to index 2 has happened and a move has begun, still within 0.5 of
        // the studio pose. After 300 more frames it has arrived and the button turns red.
        s.Run("frames 10");
        Assert.Equal(2, LiveCameraControl4.cameraIndex);
        Assert.True(Vector3.Distance(_studioLarge, Pos("MainCamera")) < 0.5f);
        s.Run("frames 300");
        Near(_actor1Medium, Pos("MainCamera"));
        Assert.Equal(Color.red, Checkmark("ButtonCam3").color);

        // Two presses in one Run cut at once, with no move. View 4 frames Actor2, and its medium
        // pose mirrors Actor1's in x.
        s.Run("key Alpha5", "key Alpha5");
        Near(new Vector3(1, 1.3f, _actor1Medium.z), Pos("MainCamera"), 0.001f);
        Assert.Equal(4, LiveCameraControl4.cameraIndex);
        // The same pose after a view turned 30°.
        s.Run("key Alpha2", "key Alpha2", "key Alpha3", "key Alpha3");
        Near(_actor1Medium, Pos("MainCamera"), 0.001f);
        s.AssertNoException();
    }

    [Fact]
    public void SpeedKeysSetMoveTime_HoldFreezes_FocusedFieldBlocksKeys()
    {
        using var s = new Sandbox();
        s.StartLive();
        FrameView(1, CenterOfInterest3.Actor1);
        var rig = Sandbox.Find<MotionAiRig3>("MotionAiRig");
        // E picks the fast speed: within 75 frames the rig reaches Actor1's dollyX of -1.
        s.Run("key E", "key Alpha2", "frames 75");
        Assert.True(Checkmark("ButtonSpeedFast").enabled);
        Assert.Equal(-1f, rig.dollyX, 3);

        // Keys are ignored while a clicked text field (an image list row's name) has the focus.
        s.Run("drop " + s.Png("red.png", 8, 4, new Color32(255, 0, 0, 255)), "frames 10", "click InputName", "key Q", "key Escape", "key Alpha1", "frames 30", "click Canvas");
        Assert.True(Checkmark("ButtonSpeedFast").enabled && !Held && LiveCameraControl4.cameraIndex == 1);

        // Slow (4 s): still on the way.
        s.Run("key Q", "key Alpha1", "frames 75", "key Escape");
        Assert.True(Checkmark("ButtonSpeedSlow").enabled && !Checkmark("ButtonSpeedFast").enabled && Held);
        // Asserted inside -0.95 to -0.05, so the hold caught the rig strictly between its two
        // ends.
        float held = rig.dollyX;
        Assert.InRange(held, -0.95f, -0.05f);
        s.Run("frames 300");
        Vector3 camera = Pos("MainCamera");
        s.Run("frames 60");
        // Compared exactly, not within a tolerance: while held, neither the rig nor the camera
        // changes at all.
        Assert.Equal(held, rig.dollyX);
        Near(camera, Pos("MainCamera"), 0.0001f);

        // A hold ends a pending cut wait: the same view again waits anew instead of cutting.
        s.Run("key Alpha3", "key Escape", "key Alpha3", "frames 2");
        Assert.Equal((0, Color.yellow), (LiveCameraControl4.cameraIndex, Checkmark("ButtonCam3").color));
        s.AssertNoException();
    }

    [Fact]
    public void ViewAndActorSettings_EditTheCurrentViewAndTheLiveActor_LockedUnchanged_Saved()
    {
        using var s = new Sandbox();
        using var deck = new DeckDevice();
        s.StartLive();
        // The view settings menu selects the clip of the live view. Cutting to view 4 moves the
        // selection with it.
        s.Run("click MenuViewSettings");
        Assert.Same(View(0), ClipSelection3.selectedClip);
        s.Run("key Alpha4", "key Alpha4");
        Assert.Same(View(3), ClipSelection3.selectedClip);

        s.Run("click ButtonViewSizeCloseUp");
        // Close-up of the studio centre: a 0.72 high frame at y 2.64 puts the camera at z = 1 -
        // 0.72 / (2·tan 30°) ≈ 0.38. Only view 4's preview moves.
        Near(new Vector3(0, 2.64f, 1 - 0.72f / (2 * Mathf.Tan(Mathf.PI / 6))), Pos("PreviewCamera4"));
        Near(_studioLarge, Pos("PreviewCamera1"));
        Vector3 preview = Pos("PreviewCamera4");
        // One rename reaches the cam button label, the clip itself and, through the deck,
        // viewpoint text index 3.
        s.Run("type InputClipName Wide");
        Assert.Equal(("Wide", "Wide"), (Label("ButtonCam4"), View(3).clipParams.name));
        s.Until(() => DeckArg(deck, "/viewpoint/text 3") == "Wide");

        // Once the clip is locked, the size button and the name field leave it unchanged, and the
        // field still shows "Wide".
        s.Run("click ToggleClipLocked", "click ButtonViewSizeWideAngleView", "type InputClipName Other");
        Assert.True(Checkmark("ButtonViewSizeCloseUp").enabled && Sandbox.Shown<TMP_InputField>("InputClipName").text == "Wide");
        Assert.Equal((preview, "Wide"), (Pos("PreviewCamera4"), Label("ButtonCam4")));

        // The live actor clip has no audio.
        s.Run("click MenuActorSettings", "click ButtonKeyTypeAi");
        Assert.True(Sandbox.Find<LiveVideoInput>("VideoInputActor").useAi && !Sandbox.Active("GroupAudio"));
        // quit saves the project. The view size, name and key type are read back from the saved
        // file, not from memory.
        s.Run("quit");
        LiveSetting4 saved = s.Saved().liveSetting;
        Assert.Equal((ViewSize3.CloseUp, "Wide", ActorKeyType3.Ai), (saved.viewSettingsClips[3].motionAiParams.viewSetting.viewSize,
            saved.viewSettingsClips[3].clipParams.name, saved.actorSettingsClip.actorParams.actorSettings[0].keyerSettings.keyType));
        s.AssertNoException();
    }

    [Fact]
    public void MenuButtons_OpenOnePanelAtATime()
    {
        using var s = new Sandbox();
        s.StartLive();
        string[] menus = { "ActorInput", "DisplayInput", "ActorSettings", "ViewSettings", "Images", "VideoOut" };
        string[] panels = { "PanelActorInput", "PanelDisplayInput", "InspectorActorClip", "InspectorMarker", "PanelImages", "PanelVideoOut" };
        // Menus and panels pair up by index. Each panel is checked through its "Viewport" child
        // object.
        panels = panels.Select(p => p + "Viewport").ToArray();
        // When live opens, the images panel is the only one showing.
        Assert.Equal(new[] { "PanelImagesViewport" }, panels.Where(p => Go(p).activeSelf));
        // Visits each menu and goes back through them, so every switch hides the previous panel.
        // Whichever panel was open, exactly one shows and its menu is checked.
        foreach (int i in new[] { 0, 1, 2, 3, 4, 5, 3, 2, 1, 0, 4 })
        {
            s.Run("click Menu" + menus[i]);
            Assert.Equal(new[] { panels[i] }, panels.Where(p => Go(p).activeSelf));
            Assert.True(Checkmark("Menu" + menus[i]).enabled);
            if (i == 2)
                Assert.Same(ProjectSystem3.currentProject.liveSetting.actorSettingsClip, ClipSelection3.selectedClip);
        }
        s.AssertNoException();
    }

    [Fact]
    public void VideoInput_PanelsListAndOpenInputs_ChoiceSavedAndChecked_UnknownStaysClosed_AiCutsOut()
    {
        using var s = new Sandbox();
        // Each comma-separated entry names a webcam. Cam A is given a solid red 8×8 PNG and Cam B
        // none, and one NDI source is listed.
        Environment.SetEnvironmentVariable("UNITY_WEBCAMS", "Cam A=" + s.Png("a.png", 8, 8, new Color32(255, 0, 0, 255)) + ",Cam B");
        Environment.SetEnvironmentVariable("NDI_SOURCES", "Studio NDI");
        // A row reads as its label, with "*" added when its checkmark image is enabled, which
        // marks the input chosen for that panel.
        string[] Rows() => EngineHost.Objects.Where(g => g.name.StartsWith("DeviceItem") && g.activeInHierarchy)
            .Select(g => g.transform.Find("Label").GetComponent<TMP_Text>().text + (g.transform.Find("Checkmark").GetComponent<Image>().enabled ? "*" : "")).ToArray();
        try
        {
            s.StartLive();
            LiveSetting4 ls = ProjectSystem3.currentProject.liveSetting;
            var actor = Sandbox.Find<LiveVideoInput>("VideoInputActor");
            // The key type is set on the live actor clip directly, so choosing a camera below
            // should open it with the AI cut-out.
            ls.actorSettingsClip.actorParams.actorSettings[0].keyerSettings.keyType = ActorKeyType3.Ai;
            s.Run("click MenuActorInput");
            Assert.Equal(new[] { "Cam A", "Cam B", "Studio NDI" }, Rows());
            s.Run("click Cam B", "frames 1");
            Assert.Equal((true, "Cam B", VideoInputType.Webcam), (actor.useAi, ls.actorLiveInputName, ls.actorVideoInputType));
            // The AI output is opaque with that colour at (320, 144) and fully transparent at (5,
            // 5), so the cut-out has run on Cam B's frames. The choice is saved at once.
            Assert.Equal((new Color32(200, 150, 120, 255), 0), (Pixel(Rt(actor, "_rtAi"), 320, 144), Pixel(Rt(actor, "_rtAi"), 5, 5).a));
            Assert.Equal("Cam B", s.Saved().liveSetting.actorLiveInputName);

            s.Run("click MenuDisplayInput");
            Assert.Equal(new[] { "Cam A", "Cam B", "Studio NDI" }, Rows());
            s.Run("click Cam A", "frames 1");
            var display = Sandbox.Find<LiveVideoInput>("VideoInputDisplay");
            Assert.Equal(("Cam A", VideoInputType.Webcam, new Color32(255, 0, 0, 255)),
                (ls.displayLiveInputName, ls.displayVideoInputType, Pixel(Rt(display, "_rtOut"), 320, 180)));

            // "cam a" differs from "Cam A" only in case. The name is stored as given but opens no
            // camera.
            display.SetInput(VideoInputType.Webcam, "cam a");
            // Blitting an empty 8×8 texture clears the output first, so a leftover red frame
            // cannot make the check pass.
            Graphics.Blit(new RenderTexture(8, 8, 0), Rt(display, "_rtOut"));
            s.Run("frames 2");
            // With the name unmatched, the output stays transparent black.
            Assert.Equal(("cam a", new Color32(0, 0, 0, 0)), (ls.displayLiveInputName, Pixel(Rt(display, "_rtOut"), 320, 180)));

            s.Run("click Studio NDI");
            var receiver = Sandbox.Find<NdiReceiver>("VideoInputDisplay");
            // Picking the NDI row switches the display input's type and enables its NdiReceiver
            // with that source name.
            Assert.Equal((VideoInputType.Ndi, true, "Studio NDI"), (ls.displayVideoInputType, receiver.enabled, receiver.ndiName));

            s.Run("click MenuActorInput");
            // Each panel marks its own choice: the actor panel still checks Cam B after the
            // display's changes.
            Assert.Equal(new[] { "Cam A", "Cam B*", "Studio NDI" }, Rows());

            // An overlay input draws the raw frame, as the display's does.
            typeof(LiveVideoInput).GetField("_target", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(display, VideoInputTarget.Overlay);
            Graphics.Blit(new RenderTexture(8, 8, 0), Rt(display, "_rtOut"));
            display.SetInput(VideoInputType.Webcam, "Cam A");
            s.Run("frames 1");
            Assert.Equal(("Cam A", new Color32(255, 0, 0, 255)), (ls.overlayLiveInputName, Pixel(Rt(display, "_rtOut"), 320, 180)));
            // The device lists are read again when a panel opens. With an empty webcam list and no
            // NDI sources, a single "No input found" row shows.
            Environment.SetEnvironmentVariable("UNITY_WEBCAMS", ",");
            Environment.SetEnvironmentVariable("NDI_SOURCES", null);
            s.Run("click MenuDisplayInput");
            Assert.Equal(new[] { "No input found" }, Rows());
            s.AssertNoException();
        }
        finally
        {
            // Cleared even when an assert fails, so later tests list no devices.
            Environment.SetEnvironmentVariable("UNITY_WEBCAMS", null);
            Environment.SetEnvironmentVariable("NDI_SOURCES", null);
        }
    }

    [Fact]
    public void Window_VideoOut_FpsDisplay_Hover_WebcamLog()
    {
        using var s = new Sandbox();
        // The size asked for before start is replaced: live opens at 1600×900, and the settings
        // toggle narrows the window to 960 and widens it again.
        Screen.SetResolution(1280, 720, FullScreenMode.Windowed);
        s.Start("live");
        Assert.Equal((1600, 900), (Screen.width, Screen.height));
        s.Run("click ToggleSettings");
        Assert.Equal((960, 900), (Screen.width, Screen.height));
        s.Run("click ToggleSettings");
        Assert.Equal((1600, 900), (Screen.width, Screen.height));
        Assert.Contains("Name: Stand-in Camera", s.Log);
        Assert.Contains("webcam found", s.Log);

        var fps = Sandbox.Find<TMP_Text>("TextFps");
        Assert.Equal(("60", new Color(1, 1, 1)), (fps.text, fps.color));
        // With the timer disabled, nothing overwrites frameRate, so the display shows whatever
        // value the test sets.
        Sandbox.Find<UpdateTimer3>("UpdateTimer").enabled = false;
        // 59.6 shows as "60" in white, while 45.4 shows as "45" in red, so the shown number is
        // rounded.
        UpdateTimer3.frameRate = 59.6f;
        s.Run("frames 1");
        Assert.Equal(("60", new Color(1, 1, 1)), (fps.text, fps.color));
        UpdateTimer3.frameRate = 45.4f;
        s.Run("frames 1");
        Assert.Equal(("45", Color.red), (fps.text, fps.color));

        // The hover group is hidden at first, shows on pointer enter and hides again on exit.
        bool hidden = !Go("HoverGroup").activeSelf;
        s.Run("enter ButtonHover");
        bool shown = Go("HoverGroup").activeSelf;
        s.Run("exit ButtonHover");
        Assert.Equal((true, true, false), (hidden, shown, Go("HoverGroup").activeSelf));

        Behaviour ndi = Sandbox.Find<NdiSender>("VideoOut"), syphon = Sandbox.Find<SyphonServer>("VideoOut");
        s.Run("click MenuVideoOut");
        Assert.False(ndi.enabled || syphon.enabled || Checkmark("ButtonNdiOut").enabled || Checkmark("ButtonSyphonOut").enabled);
        s.Run("click ButtonNdiOut");
        Assert.True(ndi.enabled && Checkmark("ButtonNdiOut").enabled && !syphon.enabled && !Checkmark("ButtonSyphonOut").enabled);
        // Each button toggles only its own output: after Syphon is turned on, the second NDI click
        // turns NDI off and Syphon stays on.
        s.Run("click ButtonSyphonOut", "click ButtonNdiOut");
        Assert.True(!ndi.enabled && !Checkmark("ButtonNdiOut").enabled && syphon.enabled && Checkmark("ButtonSyphonOut").enabled);
    }

    [Fact]
    public void Deck_PressSwitchesView_ViewChangeReachesDeck()
    {
        using var s = new Sandbox();
        using var deck = new DeckDevice();
        s.StartLive();
        FrameView(2, CenterOfInterest3.Actor1);
        // A deck press on viewpoint 2 waits and then moves like a key press, and the deck is sent
        // active for 2 and normal for 0.
        deck.Press("/press/viewpoint", 2);
        s.Until(() => LiveCameraControl4.cameraIndex == 2);
        s.Run("frames 200");
        Near(_actor1Medium, Pos("MainCamera"));
        s.Until(() => DeckArg(deck, "/viewpoint/state 2") == "active" && DeckArg(deck, "/viewpoint/state 0") == "normal");

        // A key press reaches the deck too: view 6 is first reported as "wait", then after 20
        // frames as "active", with view 3 back to "normal".
        s.Run("key Alpha6");
        s.Until(() => DeckArg(deck, "/viewpoint/state 5") == "wait");
        s.Run("frames 20");
        s.Until(() => DeckArg(deck, "/viewpoint/state 5") == "active" && DeckArg(deck, "/viewpoint/state 2") == "normal");

        // A hold pressed on the deck sets the on-screen hold and is sent back to the deck as
        // active.
        deck.Press("/press/hold");
        s.Until(() => Held && DeckArg(deck, "/hold/state") == "active");
        s.AssertNoException();
    }

    [Fact]
    public void MotionAi_RigFromViewTargets_CameraPoseFromRig()
    {
        using var s = new Sandbox();
        s.Start("live");
        var p = new MotionAiParams3 { viewSetting = new ViewSetting3 { centerOfInterest = CenterOfInterest3.Actor1, viewSize = ViewSize3.MediumView } };
        // For a medium view of Actor1 the dolly sits at the actor (-1, 1.3, 0), the boom is
        // unturned, and its length is the 60° distance, about 1.04.
        MotionRigSetting3 rig = MotionAiSystem3.ComputeRigSetting(p);
        Near(new Vector3(-1, 1.3f, 0), new Vector3(rig.dollyX, rig.lift, rig.dollyZ), 0.0001f);
        Near(new Vector3(-_actor1Medium.z, 0, 0), new Vector3(rig.boomLength, rig.boomTurn, 0), 0.0001f);

        p.viewSetting.viewDirection = ViewDirection3.FarLeft;
        p.viewSetting.viewAlignment = ViewAlignment3.GoldenRatioLeft;
        rig = MotionAiSystem3.ComputeRigSetting(p);
        // Half the width of a 16:9 frame that is 1.2 high: 1.2·16/9/2 ≈ 1.067.
        float w = 1.2f * 16 / 18; // half width
        // Golden-ratio-left shifts the dolly by w - w/φ ≈ 1.067 - 0.659, so dollyX ≈ -0.59.
        // FarLeft turns the boom by 30°.
        Assert.Equal(-1 - (w / ((1 + Mathf.Sqrt(5)) / 2) - w), rig.dollyX, 4);
        Assert.Equal(30f, rig.boomTurn, 3);

        MotionFrame3 frame = MotionAiHelper3.ConvertRigToMotionFrame(new MotionRigSetting3
        {
            dollyX = 1, dollyZ = 2, lift = 1.5f, boomTurn = 90, boomLength = 2, headTurn = 10, fieldOfView = 35, focusDistance = 3
        });
        // With the boom turned 90° the camera sits 2 behind the dolly along +x, at (1 - 2, 1.5,
        // 2), and its yaw is boomTurn plus headTurn, 100.
        Near(new Vector3(-1, 1.5f, 2), frame.cameraPosition, 0.001f);
        Near(new Vector3(0, 100, 0), frame.cameraAngles, 0.01f);
        Assert.Equal((35f, 3f), (frame.fieldOfView, frame.focusDistance));

        // The boom tilts about the turned crane's axis, the head about the camera's own.
        frame = MotionAiHelper3.ConvertRigToMotionFrame(new MotionRigSetting3 { lift = 1.5f, boomTurn = 30, boomTilt = 10, boomLength = 2, headTurn = 20, headTilt = 10 });
        // π/18 is 10° and π/6 is 30°. A boom of 2 tilted 10° reaches back 2·cos 10° and rises
        // 2·sin 10°, and that reach is then split by the 30° turn.
        float back = 2 * MathF.Cos(MathF.PI / 18);
        Near(new Vector3(-back / 2, 1.5f + 2 * MathF.Sin(MathF.PI / 18), -back * MathF.Cos(MathF.PI / 6)), frame.cameraPosition, 0.001f);
        // Pitch adds boomTilt and headTilt (10 + 10) and yaw adds boomTurn and headTurn (30 + 20).
        Near(new Vector3(20, 50, 0), frame.cameraAngles, 0.01f);
    }

    [Fact]
    public void MotionVariations_GroupAroundSetting_ShakeFadedAtEnds()
    {
        var setting = new MotionRigSetting3 { dollyX = 1, lift = 1.5f, boomTurn = 10, boomTilt = 2, boomLength = 3 };
        var marker = new CompositionClip3 { motionAiParams = new MotionAiParams3() };
        marker.motionAiParams.viewOffset = new ViewOffset3 { horizontal = 0.5f, height = 0.2f, direction = 1, lineOfSight = 1, distance = 0.3f };
        var part = new MotionSequencePart3 { markerStart = marker, startFrame = 100, durationFrames = 50 };

        // With no motion AI set, the start and end are both the setting plus the view offset. Here
        // direction 1 adds 20 to boomTurn and lineOfSight 1 adds 5 to boomTilt.
        MotionRigSettingGroup3 still = MotionAiVariations3.ComputeRigGroup(setting, part);
        foreach (MotionRigSetting3 r in new[] { still.start, still.end })
            Assert.Equal((1.5f, 1.7f, 30f, 7f, 3.3f), (r.dollyX, r.lift, r.boomTurn, r.boomTilt, r.boomLength));

        marker.motionAiParams.motionAi = new MotionAiSetting3 { strength = 1, variant = 3, stress = 2, speed = 1 };
        // With motion AI set, the start and end differ but stay centred on the offset setting:
        // their means are still 30 for boomTurn and 1.5 for dollyX.
        MotionRigSettingGroup3 moving = MotionAiVariations3.ComputeRigGroup(setting, part);
        Assert.NotEqual(moving.start.boomTurn, moving.end.boomTurn);
        Assert.Equal(30f, (moving.start.boomTurn + moving.end.boomTurn) / 2, 3);
        Assert.Equal(1.5f, (moving.start.dollyX + moving.end.dollyX) / 2, 4);

        var frame = new MotionFrame3 { cameraPosition = new Vector3(1, 2, 3) };
        // Faded in and out over a tenth of the part each.
        foreach (int edge in new[] { 100, 150 })
            Assert.Equal(frame.cameraPosition, MotionAiVariations3.ShakeMotionFrame(frame, edge, part).cameraPosition);
        // Frame 102 is 2 frames into a 5-frame fade, so the full 0.02 shake is scaled by 0.4 to
        // 0.008. Its phase is (102 - 100) / 50 = 0.04 of the part.
        Assert.Equal(1 + (Mathf.Sin(0.04f * 63) + 0.234f) * 0.008f, MotionAiVariations3.ShakeMotionFrame(frame, 102, part).cameraPosition.x, 5);
        // Midway, at frame 125, the phase is 0.5 and the shake has its full 0.02 scale on all
        // three axes.
        var expected = new Vector3(Mathf.Sin(0.5f * 63) + 0.234f, Mathf.Sin(0.5f * 78) + 0.567f, Mathf.Sin(0.5f * 34) + 0.890f) * 0.02f;
        Near(frame.cameraPosition + expected, MotionAiVariations3.ShakeMotionFrame(frame, 125, part).cameraPosition, 0.0001f);
    }

    [Fact]
    public void EditorPlayback_CameraFollowsViewMarkers()
    {
        using var s = new Sandbox();
        s.Start("editor");
        // Each pass adds a marker at its frame. The setters then act on that newly added marker,
        // so the marker at 200 ends up selected.
        foreach ((int frame, CenterOfInterest3 centre) in new[] { (0, CenterOfInterest3.Studio), (100, CenterOfInterest3.Actor1), (200, CenterOfInterest3.Actor2) })
        {
            Api3.SetCurrentFrame(frame);
            Api3.AddViewMarkerAtCurrentFrame();
            Api3.Set_MarkerClip_ViewSetting_CenterOfInterest(centre);
            Api3.Set_MarkerClip_ViewOffset_Height(0.2f);
        }
        // The actor presets frame off centre by the golden ratio (half width w); the height offset is added once.
        float w = 1.2f * 16 / 18;
        Vector3 actor1 = _actor1Medium + Vector3.right * (w - w / ((1 + Mathf.Sqrt(5)) / 2)) + Vector3.up * 0.2f;
        Vector3[] live = { _studioLarge + Vector3.up * 0.2f, actor1, new Vector3(-actor1.x, actor1.y, actor1.z) };
        Transform camera = Sandbox.Find<Camera>("MainCamera").transform;
        (Vector3, Vector3) Pose() => (camera.position, camera.eulerAngles);

        Api3.SetCurrentFrame(0);
        s.Run("key Space");
        for (int i = 0; i < 3; i++)
        {
            // Plays up to frames 50, 150 and 250, halfway through each marker's span. The frame
            // check shows each run frame advances playback by exactly one.
            s.Run("frames " + (50 + 100 * i - TimeBase3.currentFrame));
            Assert.Equal(50 + 100 * i, TimeBase3.currentFrame);
            Near(live[i], camera.position);
        }

        // The selected marker (at 200) moves and shakes now.
        Api3.Set_MarkerClip_MotionAi_Strength(1);
        Api3.Set_MarkerClip_MotionAi_Stress(1);
        s.Run("frames 20");
        var played = Pose();
        s.Run("key Space");
        // Going to frame 0 first makes frame 270, where playback stopped, be computed afresh. The
        // matching pose shows that scrubbing gives the same result as playing.
        Api3.SetCurrentFrame(0);
        Api3.SetCurrentFrame(270);
        Near(played.Item1, camera.position, 0.0001f);
        Near(played.Item2, camera.eulerAngles, 0.0001f);
        Assert.NotEqual(live[2], camera.position);
        // Changing the curve of the selected marker's part changes the pose at 270 by more than 1
        // cm.
        Api3.Set_MotionClip_MotionSetting_Curve((int)MotionCurveType3.SmoothInOut);
        Assert.True(Vector3.Distance(played.Item1, camera.position) > 0.01f);
        // Switched off, the marker at 200 starts no part: the one at 100 lasts to the end.
        s.Run("click ToggleClipActive");
        Near(live[1], camera.position);
        s.AssertNoException();
    }

}
