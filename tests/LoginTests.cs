/*
 * Drives the login scene with a local ConfigServer that serves files from the sandbox root, then
 * checks the dialogs, labels and log lines the scene produces. Login writes the served files,
 * passes the server's address to the scene through an environment variable and starts the scene.
 * Tests then step frames with Run or Until and read the scene through Sandbox.Active, Text and
 * Rows. The licence tests place certificate files in the data folder or under /Volumes and walk
 * the file picker, while the last tests call DownloadHandler3, CopyBuffer3 and Helpers3 directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Holodeck.License;
using License;
using Newtonsoft.Json.Linq;
using StandIns;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VirtualStudio3.Base3;
using VirtualStudio3.Project3;
using Xunit;
using static Sandbox;

/// <summary>Login scene against the configuration server stand-in: version check, licence dialogs, file list, downloads.</summary>
public class LoginTests
{
    /// <summary>Serves the sandbox root (files given as name, text; "{url}" becomes the server's address) and starts the login scene.</summary>
    private static ConfigServer Login(Sandbox s, params string[] files)
    {
        // Created before any file is written, because a file's text can contain {url}, which is
        // replaced with this server's Url.
        var server = new ConfigServer(s.root, 0);
        // The array holds name/text pairs, so it steps by two and needs an even count of strings.
        for (int i = 0; i < files.Length; i += 2)
            File.WriteAllText(Path.Combine(s.root, files[i]), files[i + 1].Replace("{url}", server.Url));
        server.Start();
        // The scene reads the server address from this variable. It is cleared in finally, whether
        // Start returns or throws, so later tests do not see a stale address.
        Environment.SetEnvironmentVariable("VS_CONFIG_URL", server.Url);
        try { s.Start("login"); }
        finally { Environment.SetEnvironmentVariable("VS_CONFIG_URL", null); }
        // Returned so that the caller disposes the server with using when the test ends.
        return server;
    }

    /// <summary>Labels of the rows the open file list shows, a "*" after the checked one.</summary>
    private static List<string> Rows() => EngineHost.Objects
        .Where(g => g.activeInHierarchy && g.transform.parent != null && g.transform.parent.name == "FileListContent")
        .Select(g => g.transform.Find("Label").GetComponent<TMP_Text>().text + (g.transform.Find("Checkmark").GetComponent<Image>().enabled ? "*" : ""))
        .OrderBy(l => l, StringComparer.Ordinal).ToList();

    /// <summary>
    /// The first test shows that this reply opens the login viewport and that its login text
    /// becomes the TextLogin label. Most tests serve it so that they can reach the licence dialog.
    /// </summary>
    private const string SameVersion = "{\"version\":\"0.96b\",\"login\":\"Sign in to the studio\"}";

    /// <summary>
    /// A served config with this version and a login text skips the dialog and shows the text.
    /// </summary>
    [Fact]
    public void SameVersionOpensLoginWithServedText()
    {
        using var s = new Sandbox();
        using var server = Login(s, "getConfig.json", SameVersion);
        s.Until(() => Sandbox.Active("LoginViewport"));
        Assert.Equal("Sign in to the studio", Text("TextLogin"));
        Assert.False(Sandbox.Active("DialogViewport"));
        s.AssertNoException();
    }

    /// <summary>
    /// One scene gets three replies in turn: plain-text error, incomplete JSON, then a newer
    /// version. Each reply is swapped on disk before Retry is clicked, and the running server
    /// serves the new file.
    /// </summary>
    [Fact]
    public void ServerErrorsOfferRetryThatAsksAgainUntilUpdate()
    {
        using var s = new Sandbox();
        // Only getConfig.txt exists at first, and its raw text follows the 'Server error:' line in
        // the dialog.
        using var server = Login(s, "getConfig.txt", "invalid_request");
        s.Until(() => Sandbox.Active("DialogViewport"));
        Assert.Equal("Server error:\ninvalid_request", Text("TextDialog"));
        Assert.Equal("Retry", Sandbox.Find<Button>("ButtonDialogConfirm").GetComponentInChildren<TMP_Text>().text);
        Assert.True(Sandbox.Active("ButtonDialogCancel"));

        // Valid JSON with only a version field is reported as an invalid format, and login still
        // stays closed.
        File.WriteAllText(Path.Combine(s.root, "getConfig.txt"), "{\"version\":\"0.96b\"}");
        s.Run("click ButtonDialogConfirm");
        s.Until(() => Sandbox.Active("DialogViewport"));
        Assert.StartsWith("Invalid format.", Text("TextDialog"));
        Assert.False(Sandbox.Active("LoginViewport"));

        // With the .txt gone, the next retry gets the .json with version 1.0 and a message. The
        // dialog shows that message, and its confirm button becomes Update.
        File.Delete(Path.Combine(s.root, "getConfig.txt"));
        File.WriteAllText(Path.Combine(s.root, "getConfig.json"), "{\"version\":\"1.0\",\"message\":\"Version 1.0 is out\"}");
        s.Run("click ButtonDialogConfirm");
        s.Until(() => Sandbox.Active("DialogViewport"));
        Assert.Equal("Version 1.0 is out", Text("TextDialog"));
        Assert.Equal("Update", Sandbox.Find<Button>("ButtonDialogConfirm").GetComponentInChildren<TMP_Text>().text);
        Assert.False(Sandbox.Active("LoginViewport"));
        s.AssertNoException();
    }

    /// <summary>
    /// Each case runs in a fresh sandbox. In every case the licence dialog is already open once
    /// Start returns, and ValidationInfo stays hidden.
    /// </summary>
    [Fact]
    public void LicenceDialogOpenAtStartWithoutValidCertificate()
    {
        // None stored, one of another machine, one that can't be read.
        foreach (string stored in new[] { null, "{\"serial\":\"0000\",\"key\":\"0000\",\"expirationDate\":\"2099-01-01\"}", "not a certificate" })
        {
            using var s = new Sandbox();
            if (stored != null)
                File.WriteAllText(Path.Combine(s.data, "LicenseCertificate.hlf"), stored);
            using var server = Login(s, "getConfig.json", SameVersion);
            Assert.True(Sandbox.Active("LicenseDialogViewport"));
            Assert.False(Sandbox.Active("ValidationInfo"));
            // Only the JSON certificate logs 'wrong serial'. For null, stored?.StartsWith gives
            // null, and null == true is false, so with nothing stored, or with unreadable text,
            // the log line must be absent.
            Assert.Equal(stored?.StartsWith("{") == true, s.Log.Contains("License validation failed: wrong serial"));
        }
    }

    [Fact]
    public void ExportWritesRequestIntoChosenFolderButNotRootOrVolumes()
    {
        using var s = new Sandbox();
        // The picker opens at /Volumes. Exporting there is refused, and so is exporting at / after
        // ButtonUp, while the picker stays open.
        string folder = s.Volumes();
        using var server = Login(s, "getConfig.json", SameVersion);
        s.Run("click ButtonLicenseExport", "click ButtonExport");
        Assert.Contains("No valid export path: /Volumes", s.Log);
        s.Run("click ButtonUp", "click ButtonExport");
        // Carriage returns are removed so that the path followed by a newline matches on either
        // line ending.
        Assert.Contains("No valid export path: /\n", s.Log.Replace("\r", ""));
        Assert.True(Sandbox.Active("LicenseExportViewport"));

        // Clicking the row named after the folder enters it. Export then writes the request there,
        // closes the picker and shows the full path in TextInfo.
        s.Run("click " + Path.GetFileName(folder), "click ButtonExport");
        string file = Path.Combine(folder, "VirtualStudio1_License_Request.hlr");
        JObject request = JObject.Parse(File.ReadAllText(file));
        Assert.Equal("Holodeck One V1", (string)request["application"]);
        Assert.Equal(LicenseBase.GetSerial(), (string)request["serial"]);
        // Only the day prefix of the date, in yyyy-MM-dd_ form, is compared.
        Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd_"), (string)request["date"]);
        Assert.False(Sandbox.Active("LicenseExportViewport"));
        Assert.Equal("License request exported.\n" + file, Text("TextInfo"));
        s.AssertNoException();
    }

    [Fact]
    public void InstallRefusesWrongSerialAndWrongKey()
    {
        using var s = new Sandbox();
        string folder = s.Volumes();
        // This certificate's serial differs from LicenseBase.GetSerial(), whereas mine.hlf has the
        // right serial but a wrong key.
        File.WriteAllText(Path.Combine(folder, "other.hlf"), "{\"serial\":\"0123\",\"key\":\"abc\",\"expirationDate\":\"2099-01-01\"}");
        File.WriteAllText(Path.Combine(folder, "mine.hlf"),
            "{\"serial\":\"" + LicenseBase.GetSerial() + "\",\"key\":\"not-the-key\",\"expirationDate\":\"2099-12-31\"}");
        using var server = Login(s, "getConfig.json", SameVersion);
        // Opens the install picker, enters the folder, picks other.hlf and tries to install it.
        s.Run("click ButtonLicenseInstall", "click " + Path.GetFileName(folder), "click other.hlf", "click ButtonInstall");
        Assert.Contains("License validation failed: wrong serial", s.Log);
        Assert.True(Sandbox.Active("ValidationInfo"));
        Assert.True(Sandbox.Active("LicenseDialogViewport"));

        // Opens again in the folder of the last pick.
        s.Run("click ButtonLicenseInstall", "click mine.hlf", "click ButtonInstall");
        // A matching serial gets past the serial check, so this second refusal is logged as a
        // wrong key.
        Assert.Contains("License validation failed: wrong key", s.Log);
        Assert.True(Sandbox.Active("LicenseDialogViewport"));
        // After both refusals no certificate has been copied to the data folder, and
        // ValidateLicense still fails.
        Assert.False(File.Exists(Path.Combine(s.data, "LicenseCertificate.hlf")));
        Assert.False(LicenseManager.ValidateLicense());
        s.AssertNoException();
    }

    [Fact]
    public void FileListBrowsesFoldersAndFilesOfTheType()
    {
        using var s = new Sandbox();
        string folder = s.Volumes();
        string name = Path.GetFileName(folder);
        // Gone is listed first and deleted later to test a click on a vanished folder.
        foreach (string d in new[] { "Sub", ".hidden", "Gone" })
            Directory.CreateDirectory(Path.Combine(folder, d));
        // The expected rows omit .hidden, .c.hlf and d.txt but keep B.HLF, so hidden entries and
        // other types are left out, and the .hlf match ignores case.
        foreach (string f in new[] { "a.hlf", "B.HLF", ".c.hlf", "d.txt", "Sub/e.hlf" })
            File.WriteAllText(Path.Combine(folder, f), "{}");
        using var server = Login(s, "getConfig.json", SameVersion);
        s.Run("click ButtonLicenseInstall");
        Assert.Contains(name, Rows());
        Assert.Equal("/Volumes", Text("TextPath"));

        s.Run("click " + name);
        // Rows sorts ordinally, so upper-case B, G and S come before lower-case a.
        Assert.Equal(new[] { "B.HLF", "Gone", "Sub", "a.hlf" }, Rows());
        // a.hlf is picked and then B.HLF, and only B.HLF keeps the checkmark, so one file is
        // checked at a time.
        s.Run("click a.hlf", "click B.HLF");
        Assert.Equal(new[] { "B.HLF*", "Gone", "Sub", "a.hlf" }, Rows());

        s.Run("click Sub");
        // Inside Sub only e.hlf is listed, and the parent's files are gone from the list.
        Assert.Equal(new[] { "e.hlf" }, Rows());
        s.Run("click ButtonUp");
        Assert.Equal(new[] { "B.HLF", "Gone", "Sub", "a.hlf" }, Rows());
        // ButtonHome goes back to /Volumes whatever folder is open.
        s.Run("click ButtonHome");
        Assert.Contains(name, Rows());
        Assert.Equal("/Volumes", Text("TextPath"));

        // A folder removed after it was listed falls back to the home folder.
        s.Run("click " + name);
        // The row was listed before the delete, so it can still be clicked. TextPath then holds
        // the missing path while the rows are those of /Volumes.
        Directory.Delete(Path.Combine(folder, "Gone"));
        s.Run("click Gone");
        Assert.Equal(Path.Combine(folder, "Gone"), Text("TextPath"));
        Assert.Contains(name, Rows());
        s.AssertNoException();
    }

    [Fact]
    public void DownloadsCatalogueIconAndBundleFromServer()
    {
        using var s = new Sandbox();
        // bundles.json uses {url} so that the icon and bundle addresses point back at this server.
        // The catalogue is requested under the name 'bundles'.
        using var server = Login(s, "getConfig.json", SameVersion, "bundles.json",
            "[{\"name\":\"Studio A\",\"uid\":\"u1\",\"iconUrl\":\"{url}icon.png\",\"bundleUrl\":\"{url}a.bundle\",\"bundleMegabytes\":1.5}]");
        // Writes the 4x2 opaque red image that iconUrl names, so size and first pixel can be
        // checked after download.
        s.Png("icon.png", 4, 2, new Color32(255, 0, 0, 255));
        byte[] bytes = { 1, 2, 3, 250 };
        File.WriteAllBytes(Path.Combine(s.root, "a.bundle"), bytes);

        List<ProjectBundleInfo3> bundles = null;
        string error = null;
        DownloadHandler3.DownloadBundlesDb("bundles", l => bundles = l, e => error = e);
        // Waits for either callback, so a failure shows up as a non-null error rather than as
        // bundles never being set.
        s.Until(() => bundles != null || error != null);
        Assert.Null(error);
        ProjectBundleInfo3 bundle = Assert.Single(bundles);
        Assert.Equal("Studio A", bundle.name);
        Assert.Equal(1.5f, bundle.bundleMegabytes);

        Texture2D icon = null;
        DownloadHandler3.DownloadImage(bundle.iconUrl, t => icon = t);
        s.Until(() => icon != null);
        Assert.Equal((4, 2), (icon.width, icon.height));
        Assert.Equal(new Color32(255, 0, 0, 255), icon.GetPixels32()[0]);

        string path = null;
        // The progress callback is ignored. The bundle must land in Tmp under the data folder with
        // its bytes unchanged.
        DownloadHandler3.DownloadProjectBundle(bundle, (p, b) => path = p, _ => { }, e => error = e);
        s.Until(() => path != null || error != null);
        Assert.Null(error);
        Assert.Equal(Path.Combine(s.data, "Tmp"), Path.GetDirectoryName(path));
        Assert.Equal(bytes, File.ReadAllBytes(path));

        // The server gone: no catalogue, no icon.
        server.Stop();
        bool done = false;
        // A success here would set error to 'catalogue' and fail the equality check, so only the
        // error callback can pass.
        DownloadHandler3.DownloadBundlesDb("bundles", l => error = "catalogue", e => error = e);
        // Icon alone cannot show that the callback ran, because it is expected to stay null. done
        // records the call.
        DownloadHandler3.DownloadImage(bundle.iconUrl, t => { icon = t; done = true; });
        s.Until(() => error != null && done);
        Assert.Equal("Can't reach url.", error);
        Assert.Null(icon);
        s.AssertNoException();
    }

    /// <summary>
    /// The test shows that CopyBuffer3 returns separate, equal copies of this type, arrays
    /// included.
    /// </summary>
    [Serializable]
    private class Copied
    {
        public string name;
        public int[] values;
    }

    /// <summary>
    /// CopyBuffer3 is static. The first two checks need that nothing of type Copied was stored
    /// earlier in the process.
    /// </summary>
    [Fact]
    public void CopyBufferGivesNewEqualObjectPerGet()
    {
        Assert.False(CopyBuffer3.HasKey(typeof(Copied)));
        Assert.Null(CopyBuffer3.Get(typeof(Copied)));
        var copied = new Copied { name = "clip", values = new[] { 1, 2 } };
        CopyBuffer3.Set(typeof(Copied), copied);
        // Changed after Set, yet Get still gives clip, so Set stores a snapshot rather than the
        // object itself.
        copied.name = "changed after copy";
        var a = (Copied)CopyBuffer3.Get(typeof(Copied));
        var b = (Copied)CopyBuffer3.Get(typeof(Copied));
        Assert.True(CopyBuffer3.HasKey(typeof(Copied)));
        // Each Get returns a new object with its own array.
        Assert.NotSame(a, b);
        Assert.Equal("clip", a.name);
        Assert.Equal(new[] { 1, 2 }, a.values);
        Assert.Equal(new[] { 1, 2 }, b.values);
        Assert.NotSame(a.values, b.values);
        // A second Set under the same type replaces the first.
        CopyBuffer3.Set(typeof(Copied), new Copied { name = "second" });
        Assert.Equal("second", ((Copied)CopyBuffer3.Get(typeof(Copied))).name);
    }

    [Fact]
    public void TimeAndFolderPrefsHelpers()
    {
        // At 25 per second, 3737 is 149 whole seconds (3725) with 12 left over, and 149 seconds is
        // 2 minutes 29. That gives 02:29:12, and ParseTime reverses it: (2*60+29)*25+12 = 3737.
        Assert.Equal("02:29:12", Helpers3.FormatTime(3737, 25));
        Assert.Equal(3737, Helpers3.ParseTime(2, 29, 12, 25));
        using var s = new Sandbox();
        string desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        // An unknown key gives the desktop folder. A saved file path stores its folder, and after
        // that folder is deleted the desktop comes back.
        Assert.Equal(desktop, Helpers3.ReadDirectoryFromPrefs("test_none"));
        Helpers3.SaveDirectoryToPrefs("test_dir", Path.Combine(s.project, "a.vs1"));
        Assert.Equal(s.project, Helpers3.ReadDirectoryFromPrefs("test_dir"));
        Directory.Delete(s.project);
        Assert.Equal(desktop, Helpers3.ReadDirectoryFromPrefs("test_dir"));
    }
}
