using Crosstales.FB;
using VirtualStudio3.Base3;

namespace VirtualStudio3.Audio3
{
    /// <summary>
    /// The project's soundtrack: one audio file chosen through the file dialog.
    /// </summary>
    public abstract class AudioSystem3
    {
        private const string _lastSoundtrackKey = "lastSoundtrack";

        /// <summary>
        /// Path of the soundtrack audio file, null when there is none.
        /// </summary>
        public static string soundtrackPath;

        public static void ClearSoundtrack()
        {
            soundtrackPath = null;
        }

        public static void LoadSoundtrackAudio()
        {
            // The handler is added for this request only and removes itself, as Api3.LoadProject does.
            FileBrowser.Instance.OnOpenFilesComplete += OnOpenSoundtrackComplete;
            FileBrowser.Instance.OpenSingleFileAsync("Load Soundtrack", Helpers3.ReadDirectoryFromPrefs(_lastSoundtrackKey), "", "wav", "mp3");
        }

        private static void OnOpenSoundtrackComplete(bool selected, string singlePath, string[] multiPaths)
        {
            FileBrowser.Instance.OnOpenFilesComplete -= OnOpenSoundtrackComplete;
            if (!string.IsNullOrEmpty(singlePath))
            {
                Helpers3.SaveDirectoryToPrefs(_lastSoundtrackKey, singlePath);
                soundtrackPath = singlePath;
            }
        }
    }
}
