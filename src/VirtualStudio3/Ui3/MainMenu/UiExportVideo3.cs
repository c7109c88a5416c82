using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VirtualStudio3.Recording3;
using VirtualStudio3.Timing3;

namespace VirtualStudio3.Ui3.MainMenu
{
    /// <summary>
    /// Plays the timeline from frame 0 to the project's end (where TimeBase3 stops) while
    /// VideoCapture3 records it, then shows where the file went.
    /// </summary>
    public class UiExportVideo3 : MonoBehaviour
    {
        private static UiExportVideo3 _instance;

        [SerializeField] private GameObject _viewport;
        [SerializeField] private TMP_Text _text;
        [SerializeField] private Button _buttonClose;

        private void Awake()
        {
            _instance = this;
            _buttonClose.onClick.AddListener(delegate { _viewport.SetActive(false); });
            _viewport.SetActive(false);
        }

        private void OnDestroy()
        {
            _instance = null;
        }

        public static void StartExport()
        {
            _instance.StartCoroutine(_instance.Export());
        }

        private IEnumerator Export()
        {
            _viewport.SetActive(true);
            _text.text = "Exporting video ...";

            TimeBase3.A_SetFrame(0);
            VideoCapture3.PrepareCapture();
            VideoCapture3.StartCapture();
            TimeBase3.A_Play();

            // Playback stops at the project's end (or when the user stops it); the capture ends with it.
            while (TimeBase3.isPlaying)
            {
                yield return null;
            }

            VideoCapture3.StopCapture();

            // The file is known once the capture has finished writing.
            while (VideoCapture3.isCapturing)
            {
                yield return null;
            }

            _text.text = "Video saved:\n" + VideoCapture3.lastFileSaved;
        }
    }
}
