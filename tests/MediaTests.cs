/*
 * Checks the live scene's media pool: drops and direct imports of files, the image list rows, the
 * numbered live media buttons and the display. Live starts the live scene and can drop generated
 * red images. Rows, Label and the reflection helper Field read what the scene shows, including
 * DisplayControl's private _material and _displayRt. Tests compare this with MediaFileHandler3's
 * items, files in the project's Media and Icons folders, and the saved live settings.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VirtualStudio3.Composition3;
using VirtualStudio3.Media3;
using VirtualStudio3.Project3;
using VirtualStudio3.Ui3.MediaPool;
using VS4;
using Xunit;
using static Sandbox;

/// <summary>Importing media, image list rows, live media buttons and the display.</summary>
public class MediaTests
{
    /// <summary>
    /// Every generated image is filled with this one colour, so pixel checks compare against a
    /// single value.
    /// </summary>
    private static readonly Color32 Red = new Color32(255, 0, 0, 255);

    /// <summary>Live scene past its start-up, with the images of the given names imported by a drop.</summary>
    private static Sandbox Live(params string[] images)
    {
        // The caller owns the returned sandbox and disposes it with using.
        var s = new Sandbox();
        s.StartLive();
        if (images.Length > 0)
            s.Run("drop " + string.Join(" ", images.Select(n => s.Png(n + ".png", 8, 4, Red))), "frames 10");
        return s;
    }

    /// <summary>
    /// Rows keep scene order, unlike the sorted rows in the login tests, because import order is
    /// asserted.
    /// </summary>
    private static List<UiMediaPoolItem3> Rows() => EngineHost.Objects
        .Where(g => g.activeInHierarchy && g.transform.parent?.name == "ImageListContent")
        .Select(g => g.GetComponent<UiMediaPoolItem3>()).ToList();

    private static string Label(int button) =>
        Sandbox.Find<UiLiveMediaButton4>("MediaButton" + button).transform.Find("Label").GetComponent<TMP_Text>().text;

    /// <summary>
    /// Reads a private instance field by name. If no such field exists, GetField returns null and
    /// GetValue throws.
    /// </summary>
    private static T Field<T>(object o, string name) =>
        (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

    private static Material Display() => Field<Material>(Sandbox.Find<DisplayControl4>("DisplayControl"), "_material");

    private static RenderTexture LiveRt() => Field<RenderTexture>(Sandbox.Find<DisplayControl4>("DisplayControl"), "_displayRt");

    [Fact]
    public void DropImportsImagesInOrderWithProgressAndSkipsOtherFiles()
    {
        using Sandbox s = Live();
        string png = s.Png("red.png", 8, 4, Red);
        var jpgTex = new Texture2D(6, 6);
        jpgTex.SetPixels32(Enumerable.Repeat(new Color32(0, 0, 255, 255), 36).ToArray());
        string jpg = Path.Combine(s.root, "blue.jpg");
        File.WriteAllBytes(jpg, jpgTex.EncodeToJPG());
        string txt = Path.Combine(s.root, "notes.txt");
        File.WriteAllText(txt, "not media");

        // As the host's drop, with the message read before the frame runs too.
        UniversalDragDrop.DragDrop.Drop(new[] { png, txt, jpg, Path.Combine(s.root, "missing.png") });
        // The message is sampled before each of 20 frames, and Distinct folds the repeats of one
        // text shown over several frames.
        var messages = new List<string>();
        for (int i = 0; i < 20; i++)
        {
            if (Sandbox.Find<Transform>("BlockMessageViewport").gameObject.activeSelf)
                messages.Add(Text("TextBlockMessage"));
            s.Run("frames 1");
        }
        // The totals read '2', not '4': the text file and the missing png are not counted.
        Assert.Equal(new[] { "Importing image file: \nred.png\n(1 of 2)", "Importing image file: \nblue.jpg\n(2 of 2)" }, messages.Distinct());
        Assert.False(Sandbox.Find<Transform>("BlockMessageViewport").gameObject.activeSelf);
        // Rows follow import order, and both the label and the name input drop the extension.
        Assert.Equal(new[] { "red", "blue" }, Rows().Select(r => Field<TMP_Text>(r, "_label").text));
        Assert.Equal(new[] { "red", "blue" }, Rows().Select(r => r.inputLabel.text));
        // mediaPool.json shares the Media folder, so it is left out of the file check.
        Assert.Equal(new[] { "blue.jpg", "red.png" }, Directory.GetFiles(Path.Combine(s.project, "Media"), "*.*")
            .Select(Path.GetFileName).Where(f => f != "mediaPool.json").OrderBy(f => f));
        Assert.Equal(2, Directory.GetFiles(Path.Combine(s.project, "Icons")).Length);
        Assert.Contains("\"blue.jpg\"", File.ReadAllText(Path.Combine(s.project, "Media", "mediaPool.json")));

        // A video comes after the images whatever the order.
        int calls = 0;
        // red.png is imported a second time. It is stored as red_1.png, while its custom name
        // stays red, and the callback runs once for the whole list.
        DragDropMediaImport4.ImportMediaList(new[] { s.Mp4("clip.mp4", 3), png }, () => calls++);
        s.Run("frames 20");
        Assert.Equal(1, calls);
        MediaPoolItem3[] items = MediaFileHandler3.GetMediaItems().ToArray();
        Assert.Equal(new[] { "red.png", "blue.jpg", "red_1.png", "clip.mp4" }, items.Select(i => i.fileName));
        Assert.Equal("red", items[2].customName);
        // Duration and out frame are equal, so the video's out point is its last frame.
        Assert.Equal((MediaType3.Video, 180, 180), (items[3].type, items[3].durationFrames, items[3].outFrame));
        Assert.Equal(4, Rows().Count);
        // Deleting the first "red" leaves the second one's file.
        s.Run("click ButtonDelete");
        Assert.Equal(new[] { "blue.jpg", "clip.mp4", "red_1.png" }, Directory.GetFiles(Path.Combine(s.project, "Media"), "*.*")
            .Select(Path.GetFileName).Where(f => f != "mediaPool.json").OrderBy(f => f));

        // Nothing to import: the callback still runs once.
        DragDropMediaImport4.ImportMediaList(new[] { txt, Path.Combine(s.root, "missing.mov") }, () => calls++);
        s.Run("frames 5");
        // The callback count goes from 1 to 2 although neither file imports, and the pool keeps
        // its 3 items.
        Assert.Equal(2, calls);
        Assert.Equal(3, MediaFileHandler3.GetMediaItems().Count);
        s.AssertNoException();
    }

    [Fact]
    public void RenamingRowRenamesButtonsAndSavesDeletingClearsThem()
    {
        using Sandbox s = Live("red");
        string uid = MediaFileHandler3.GetMediaItems()[0].uid;
        // The two drops land on buttons 5 and 0, as the labels show, and both point at one media
        // uid.
        s.Run("drag MediaItem(Clone) 1210 350", "drag MediaItem(Clone) 1100 420");
        Assert.Equal(("red", "red"), (Label(5), Label(0)));
        // One rename updates the row, both buttons, mediaPool.json and the saved live settings.
        s.Run("type InputName Logo");
        Assert.Equal(("Logo", "Logo"), (Label(5), Label(0)));
        Assert.Contains("\"Logo\"", File.ReadAllText(Path.Combine(s.project, "Media", "mediaPool.json")));
        LiveMediaButton[] saved = s.Saved().liveSetting.liveMediaButtons;
        Assert.Equal(("Logo", uid, "Logo", uid), (saved[5].name, saved[5].mediaUid, saved[0].name, saved[0].mediaUid));

        // An empty name puts the stored one back and changes nothing.
        s.Run("type InputName");
        Assert.Equal("Logo", Rows()[0].inputLabel.text);
        Assert.Equal("Logo", MediaFileHandler3.GetMediaItems()[0].customName);
        Assert.Equal("Logo", s.Saved().liveSetting.liveMediaButtons[5].name);

        // Button 5 is shown first, so the delete removes the image that is on the display.
        s.Run("click MediaButton5", "click ButtonDelete");
        Assert.Empty(Rows());
        Assert.Empty(MediaFileHandler3.GetMediaItems());
        Assert.False(File.Exists(Path.Combine(s.project, "Media", "red.png")));
        Assert.Empty(Directory.GetFiles(Path.Combine(s.project, "Icons")));
        // Every saved slot is cleared, not only slots 5 and 0.
        Assert.All(s.Saved().liveSetting.liveMediaButtons, b => Assert.Null(b));
        Assert.Equal("---", Label(5));
        // The deleted image was on the display: live video comes back, and new media on its button shows.
        Assert.Same(LiveRt(), Display().GetTexture("_MainTex"));
        // A new image is dropped, dragged onto button 5 and clicked, and its button texture is
        // what the display shows.
        s.Run("drop " + s.Png("logo.png", 8, 4, Red), "frames 10", "drag MediaItem(Clone) 1210 350", "click MediaButton5");
        Assert.Same(Sandbox.Find<UiLiveMediaButton4>("MediaButton5").texture, Display().GetTexture("_MainTex"));
        s.AssertNoException();
    }

    [Fact]
    public void MediaButtonsAssignShowClearAndDisplayFades()
    {
        using Sandbox s = Live("red");
        MediaPoolItem3 item = MediaFileHandler3.GetMediaItems()[0];
        // Neither drop point is on a button, so no slot is filled.
        s.Run("drag MediaItem(Clone) 1155 350", "drag MediaItem(Clone) 1210 385");
        Assert.All(ProjectSystem3.currentProject.liveSetting.liveMediaButtons, b => Assert.Null(b));
        Assert.Equal("---", Label(5));

        s.Run("drag MediaItem(Clone) 1210 350");
        Assert.Equal((item.uid, "red", MediaTarget.Display), (s.Saved().liveSetting.liveMediaButtons[5].mediaUid, s.Saved().liveSetting.liveMediaButtons[5].name, s.Saved().liveSetting.liveMediaButtons[5].target));
        Assert.Equal(("red", item.icon), (Label(5), Sandbox.Find<UiLiveMediaButton4>("MediaButton5").transform.Find("Icon").GetComponent<RawImage>().texture));

        // Showing button 5 puts its full 8x4 red texture on the display and moves the checkmark
        // off ButtonLive.
        s.Run("click MediaButton5");
        var shown = Display().GetTexture("_MainTex") as Texture2D;
        Assert.Equal((8, 4), (shown.width, shown.height));
        Assert.All(shown.GetPixels32(), p => Assert.Equal(Red, p));
        Assert.True(Checkmark("MediaButton5").enabled);
        Assert.False(Checkmark("ButtonLive").enabled);

        // The display fades out over one second and back in.
        Assert.Equal(1f, Display().GetFloat("_Opacity"));
        // Twenty-nine frames into a fade the opacity is partway, and another 35 frames finish it.
        // The opacity is exactly 0 after fading out and 1 after fading back in.
        s.Run("click ButtonDisplay", "frames 29");
        Assert.InRange(Display().GetFloat("_Opacity"), 0.2f, 0.8f);
        Assert.False(Checkmark("ButtonDisplay").enabled);
        s.Run("frames 35");
        Assert.Equal(0f, Display().GetFloat("_Opacity"));
        s.Run("click ButtonDisplay", "frames 29");
        Assert.InRange(Display().GetFloat("_Opacity"), 0.2f, 0.8f);
        s.Run("frames 35");
        Assert.Equal(1f, Display().GetFloat("_Opacity"));
        Assert.True(Checkmark("ButtonDisplay").enabled);

        // ButtonLive puts the live render texture back and moves the checkmark to itself.
        s.Run("click ButtonLive");
        Assert.Same(LiveRt(), Display().GetTexture("_MainTex"));
        Assert.False(Checkmark("MediaButton5").enabled);
        Assert.True(Checkmark("ButtonLive").enabled);

        // Alt+click clears the slot instead of showing it.
        s.Run("click LeftAlt+MediaButton5");
        // The slot is set to null in the saved settings, the label shows ---, and the display
        // keeps live video.
        Assert.Null(s.Saved().liveSetting.liveMediaButtons[5]);
        Assert.Equal("---", Label(5));
        Assert.Same(LiveRt(), Display().GetTexture("_MainTex"));
        s.AssertNoException();
    }

    [Fact]
    public void ReopenedLiveSceneRestoresPoolAndButtonsAndImportsAgain()
    {
        using Sandbox s = Live("red");
        s.Run("drag MediaItem(Clone) 1210 350");
        // Slot 2 points to a uid that has no media. AutoSave stores this before the scene is
        // started again.
        ProjectSystem3.currentProject.liveSetting.liveMediaButtons[2] = new LiveMediaButton { mediaUid = "gone", name = "Gone" };
        VirtualStudio3.Base3.Api3.AutoSave();

        s.StartLive();
        // Splitting on the line and subtracting one counts its occurrences, so the scene was
        // loaded twice.
        Assert.Equal(2, s.Log.Split("Loaded scene: 3-VirtualStudio-Live").Length - 1);
        Assert.Equal(new[] { "red" }, Rows().Select(r => r.inputLabel.text));
        // The reloaded row icon is 256 wide, not the 8x4 of the source image.
        Assert.Equal(256, Field<RawImage>(Rows()[0], "_icon").texture.width);
        // Slot 2 shows --- because its media is missing, but its uid is still kept in the
        // settings.
        Assert.Equal(("red", "---"), (Label(5), Label(2)));
        Assert.Equal("gone", ProjectSystem3.currentProject.liveSetting.liveMediaButtons[2].mediaUid);
        Assert.True(Checkmark("ButtonLive").enabled && Checkmark("ButtonDisplay").enabled);
        Assert.Same(LiveRt(), Display().GetTexture("_MainTex"));
        s.Run("click MediaButton5");
        Assert.Equal(8, Display().GetTexture("_MainTex").width);
        // Listeners of the first scene's image list are gone with it: a drop imports once.
        s.Run("drop " + s.Png("second.png", 4, 4, Red), "frames 10");
        // Two rows and two items, not three: the drop was handled only by the new scene.
        Assert.Equal(2, Rows().Count);
        Assert.Equal(2, MediaFileHandler3.GetMediaItems().Count);
        s.AssertNoException();
    }
}
