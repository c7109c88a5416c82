// Stand-in for the Crosstales File Browser asset (Crosstales.FB.FileBrowser, Crosstales.Common.Util.Singleton<T>): a
// file dialog is "open" (IsOpen) until the host answers it with FileBrowser.Instance.Answer(path);
// an empty answer cancels.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Crosstales.Common.Util
{
    /// <summary>One instance per type, on its own DontDestroyOnLoad object, made on first use.</summary>
    public abstract partial class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<T>();
                }
                return _instance;
            }
        }
    }
}

namespace Crosstales.FB
{
    public partial class FileBrowser : Common.Util.Singleton<FileBrowser>
    {
        public delegate void OpenFilesComplete(bool selected, string singleFile, string[] files);

        public event OpenFilesComplete OnOpenFilesComplete;

        private UnityAction<string> _onSave;
        private bool _isSave;
        private string[] _extensions;

        public bool IsOpen { get; private set; }

        public void SaveFileAsync(UnityAction<string> callback, string title, string directory, string defaultName, params string[] extensions) =>
            Show(true, extensions, callback);

        public void OpenSingleFileAsync(string title, string directory, string defaultName, params string[] extensions) =>
            Show(false, extensions, null);

        public void OpenFilesAsync(string title, string directory, string defaultName, bool multiselect, params string[] extensions) =>
            Show(false, extensions, null);

        private void Show(bool save, string[] extensions, UnityAction<string> onSave)
        {
            IsOpen = true;
            _isSave = save;
            _extensions = extensions ?? new string[0];
            _onSave = onSave;
        }

        /// <summary>
        /// Closes the open dialog with the chosen path (null or empty = cancel). A save path without extension gets
        /// the dialog's first one, as a native save dialog does.
        /// </summary>
        public void Answer(string path)
        {
            if (!IsOpen) return;
            IsOpen = false;
            bool selected = !string.IsNullOrEmpty(path);
            if (_isSave)
            {
                string ext = _extensions.FirstOrDefault(e => !string.IsNullOrEmpty(e) && e != "*");
                if (selected && ext != null && !Path.HasExtension(path)) path += "." + ext;
                UnityAction<string> onSave = _onSave;
                _onSave = null;
                onSave?.Invoke(selected ? path : "");
                return;
            }
            OnOpenFilesComplete?.Invoke(selected, selected ? path : "", selected ? new[] { path } : new string[0]);
        }
    }
}
