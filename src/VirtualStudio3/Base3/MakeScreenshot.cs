/*
 * Captures the screen for a caller. Capture only records the callback and sets a flag, and a
 * MakeScreenshot component in the scene picks it up in LateUpdate. The coroutine then waits for
 * the end of the frame so that the finished image is read, and a later Capture before the callback
 * runs replaces the callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;


namespace VirtualStudio3.Base3
{
    public class MakeScreenshot : MonoBehaviour
    {
        private static bool _doCapture;
        private static UnityAction<Texture2D> _onFinish;

        public static void Capture(UnityAction<Texture2D> onFinish)
        {
            _onFinish = onFinish;
            _doCapture = true;
        }
        
        private IEnumerator CaptureFrame()
        {
            yield return new WaitForEndOfFrame();
            Texture2D tex = ScreenCapture.CaptureScreenshotAsTexture();
            _onFinish(tex);
        }
        
        private void LateUpdate()
        {
            if (!_doCapture)
            {
                return;
            }
            
            _doCapture = false;
            StartCoroutine(CaptureFrame());
        }
    }
}
