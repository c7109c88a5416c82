/*
 * Wraps the Crosstales file browser so a caller can open a file dialog and get one chosen path
 * back through a callback. The component subscribes to the browser's completion event in Start and
 * unsubscribes in OnDestroy, both skipped in Live mode. OpenFileAsync stores the callback in a
 * static field, and the completion handler calls it once and then clears it.
 */
using Crosstales.FB;
using UnityEngine;
using UnityEngine.Events;
using VirtualStudio3.Base3;

namespace VirtualStudio3.Media3
{
    public class MediaFileBrowser3 : MonoBehaviour
    {
        /// <summary>
        /// Only one request can be pending: a second OpenFileAsync call before completion replaces
        /// the first callback.
        /// </summary>
        private static UnityAction<string> _onFileSelect;

        private void Start()
        {
            // In Live mode there is no subscription, so completions never reach the stored
            // callback.
            if (Api3.applicationMode == ApplicationMode.Live)
            {
                return;
            }

            FileBrowser.Instance.OnOpenFilesComplete += OnOpenFilesComplete;
        }

        private void OnDestroy()
        {
            if (Api3.applicationMode == ApplicationMode.Live)
            {
                return;
            }

            FileBrowser.Instance.OnOpenFilesComplete -= OnOpenFilesComplete;
        }

        public static void OpenFileAsync(string title, string directory, string[] extensions, UnityAction<string> onFileSelect)
        {
            _onFileSelect = onFileSelect;
            FileBrowser.Instance.OpenFilesAsync(title, directory, "", false, extensions);
        }
        private static void OnOpenFilesComplete(bool selected, string singleFile, string[] files)
        {
            if (_onFileSelect == null)
            {
                return;
            }

            _onFileSelect.Invoke(singleFile);
            // Cleared after use so that a later completion without a new request does nothing.
            _onFileSelect = null;
        }
    }
}
