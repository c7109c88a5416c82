/*
 * Points one preview camera per saved view, using each view's motion settings and an index-matched
 * camera.
 */
using UnityEngine;

namespace VS4
{
    public class LivePreviewCameras4 : MonoBehaviour
    {
        private static LivePreviewCameras4 _instance;

        [SerializeField]
        private Camera[] cameras;

        private void Awake()
        {
            _instance = this;
        }

        public static void Initialize(LiveSetting4 ls)
        {
            // Sets editedViewIndex to each view before applying it, leaving it at the last index
            // when the loop ends.
            for (int i = 0; i < ls.viewSettingsClips.Length; i++)
            {
                LiveSystem4.editedViewIndex = i;
                VirtualStudio3.MotionAi3.MotionAiSystem3.ApplyMotionCameraToSelectedMarker(ls.viewSettingsClips[i], i);
            }
        }

        public static void UpdatePreviewCamera(Vector3 position, Quaternion rotation, float fieldOfView, int index)
        {
            Debug.Log("---->UpdatePreviewCamera: index: " + index + " -> " + LiveSystem4.editedViewIndex);
            // Negative indexes are ignored.
            if (index < 0) return;
            _instance.cameras[index].transform.position = position;
            _instance.cameras[index].transform.rotation = rotation;
            _instance.cameras[index].fieldOfView = fieldOfView;
        }
    }
}
