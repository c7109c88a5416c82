/*
 * Records video by copying an output render texture into a recording texture each frame and
 * feeding that texture to an AVPro Movie Capture CaptureFromTexture component. One scene instance,
 * set in Awake, backs every static member, so they need that instance to exist. StartCapture sets
 * a static flag that makes Update blit each frame and raise onCapture; StopCapture clears the flag
 * and stops the capture component.
 */
using RenderHeads.Media.AVProMovieCapture;
using UnityEngine;
using UnityEngine.Events;
using Utils = RenderHeads.Media.AVProMovieCapture.Utils;

namespace VirtualStudio3.Recording3
{
    public class VideoCapture3 : MonoBehaviour
    {
        private static VideoCapture3 _instance;
        
        public static readonly UnityEvent onCapture = new UnityEvent();

        [SerializeField] private RenderTexture _outputRt;
        [SerializeField] private RenderTexture _recordRt;
        [SerializeField] private CaptureFromTexture _movieCapture;
        /// <summary>
        /// Drives the per-frame copy in Update; it is separate from isCapturing, which asks the
        /// capture component itself.
        /// </summary>
        private static bool _isCapturing;

        public static float frameRate => _instance._movieCapture.FrameRate;
        public static bool isCapturing => _instance._movieCapture.IsCapturing();
        public static long captureFileSize => _instance._movieCapture.GetCaptureFileSize();
        public static bool isRealTime => _instance._movieCapture.IsRealTime;
        public static string lastFileSaved => CaptureBase.LastFileSaved;
        public static CaptureStats captureStats => _instance._movieCapture.CaptureStats;


        #region Unity

        private void Awake()
        {
            _instance = this;
        }

        private void OnDestroy()
        {
            _instance = null;
        }

        private void Start()
        {
            // The source is set once here, so _recordRt must stay the texture that the blits write
            // into.
            _movieCapture.SetSourceTexture(_recordRt);
        }

        #endregion
        

        #region API

        public static void PrepareCapture() => _instance._movieCapture.PrepareCapture();

        public static void StartCapture()
        {
            _isCapturing = true;
            // Copying once before starting means the first captured frame already holds the
            // current output.
            Graphics.Blit(_instance._outputRt, _instance._recordRt);
            _instance._movieCapture.StartCapture();
        }

        public static void StopCapture()
        {
            _isCapturing = false;
            _instance._movieCapture.StopCapture(false, false, false);
        }

        private void Update()
        {
            if (!_isCapturing) return;
            
            Graphics.Blit(_outputRt, _recordRt);
            // Raised once per frame while capturing, right after the copy, so listeners see the
            // frame just recorded.
            onCapture.Invoke();
        }

        public static void ViewLastCapture() => Utils.OpenInDefaultApp(CaptureBase.LastFileSaved);

        public static void DeleteCaptureFiles()
        {
            Debug.Log("<color=red>DeleteCaptureFiles ::::: check implementation! -> </color>" + CaptureBase.LastFileSaved);
        }

        #endregion

    }
}
