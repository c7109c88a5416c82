/*
 * Brings up live mode: it makes sure the project's live setting has actor, display and view clips,
 * announces each through ApiEvents3, waits for StreamdeckApi to initialise, then starts the
 * preview cameras, camera control at view 0, both video inputs, the camera names and the media UI
 * before hiding the splash screen. It also holds the shared edited and selected view indexes and
 * autosaves once the first camera move finishes.
 */
using System.Collections;
using UnityEngine;
using VirtualStudio3.Actor3;
using VirtualStudio3.Base3;
using VirtualStudio3.Composition3;
using VirtualStudio3.MotionAi3;
using VirtualStudio3.Project3;
using VS4.Osc;
using VS4.VideoIn;

namespace VS4
{
    public class LiveSystem4 : MonoBehaviour
    {
        private static LiveSystem4 _instance;

        public static int editedViewIndex;
        public static int selectedViewIndex;

        [SerializeField]
        private LiveVideoInput _videoInputActor;

        [SerializeField]
        private LiveVideoInput _videoInputDisplay;

        private void Awake()
        {
            _instance = this;
        }

        public static void Initialize()
        {
            _instance.StartCoroutine(_instance.IeInitialize());
        }
        
        public IEnumerator IeInitialize()
        {
            LiveSetting4 ls = ProjectSystem3.currentProject.liveSetting;
            InitializeActorClip(ls);
            InitializeDisplayClip(ls);
            InitializeViewMarkers(ls);
            // The steps below wait for this because the camera control and name updates send to
            // the StreamdeckApi keys.
            yield return StreamdeckApi.Instance.Initialize();

            LivePreviewCameras4.Initialize(ls);
            LiveCameraControl4.Initialize(0);
            _instance._videoInputActor.Initialize(ls.actorVideoInputType, ls.actorLiveInputName, 1f);
            _instance._videoInputDisplay.Initialize(ls.displayVideoInputType, ls.displayLiveInputName, 2f);

            // Labels and keys take the view clips' names, which default to CAM 1 to CAM 8.
            for (int i = 0; i < ls.viewSettingsClips.Length; i++)
            {
                CameraNameUpdater.UpdateCameraName(i, ls.viewSettingsClips[i].clipParams.name);
            }

            UiImageList.Initialize();
            UiLiveMediaControl4.Initialize();
            UiSplashScreen4.SetActive(false);
        }

        private static void InitializeActorClip(LiveSetting4 ls)
        {
            // A missing clip is created with defaults so a project without one still starts; a
            // saved clip is kept as it is.
            if (ls.actorSettingsClip == null)
            {
                ls.actorSettingsClip = new CompositionClip3()
                {
                    clipType = CompositionClipType3.Actor,
                    clipParams = new ClipParams3() { name = "Actor Setup" },
                    mediaParams = new MediaParams3() { type = MediaType3.None },
                    actorParams = new ActorParams3()
                        { split = false, videoLayout = ActorVideoLayout3.OneUpperBody }
                };
            }
            
            ApiEvents3.OnClipValuesChanged(ls.actorSettingsClip);
        }

        private static void InitializeDisplayClip(LiveSetting4 ls)
        {
            if (ls.displaySettingsClip == null)
            {
                ls.displaySettingsClip = new CompositionClip3()
                {
                    clipType = CompositionClipType3.Display,
                    clipParams = new ClipParams3() { name = "Display Setup" },
                    mediaParams = new MediaParams3() { type = MediaType3.None },
                };
            }
            
            ApiEvents3.OnClipValuesChanged(ls.displaySettingsClip);
        }

        private static void InitializeViewMarkers(LiveSetting4 ls)
        {
            // Only a null array is filled, with eight markers; an existing array of any length is
            // kept, and only its first clip is announced below.
            if (ls.viewSettingsClips == null)
            {
                ls.viewSettingsClips = new CompositionClip3[8];
                for (int i = 0; i < ls.viewSettingsClips.Length; i++)
                {
                    ls.viewSettingsClips[i] = new CompositionClip3()
                    {
                        clipType = CompositionClipType3.Marker,
                        clipParams = new ClipParams3() { name = "CAM " + (i+1)},
                        motionAiParams = new MotionAiParams3()
                    };
                }
            }
            
            ApiEvents3.OnClipValuesChanged(ls.viewSettingsClips[0]);
        }

        /// <summary>
        /// Called by LiveCameraControl4 after its first move completes.
        /// </summary>
        public static void OnLiveCameraReady()
        {
            Api3.AutoSave();
        }
    }
}
