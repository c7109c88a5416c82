/*
 * Writes a view's name both to the on-screen label at the same index and to the matching viewpoint
 * key through StreamdeckApi; Awake must run before any call.
 */
using VS4.Osc;
using TMPro;
using UnityEngine;

namespace VS4
{
    public class CameraNameUpdater : MonoBehaviour
    {
        private static CameraNameUpdater _instance;

        [SerializeField]
        private TMP_Text[] _cameraNames;

        private void Awake()
        {
            _instance = this;
        }

        public static void UpdateCameraName(int cameraIndex, string camName)
        {
            _instance._cameraNames[cameraIndex].text = camName;
            StreamdeckApi.SetViewpointText(cameraIndex, camName);
        }
    }
}
