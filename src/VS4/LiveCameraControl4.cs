/*
 * Switches the live camera between up to eight saved views, driven by on-screen buttons, number
 * keys 1 to 8 and remote calls. Pressing a view marks it as waiting and opens a short window:
 * pressing the same view again inside _cutWaitTime cuts straight to it, otherwise the window runs
 * out and the camera blends there over the chosen motion time. Hold stops any wait or blend and
 * leaves the camera where it is. Each state change is mirrored to the checkmark colours and the
 * StreamdeckApi keys, and Initialize must run before a view is chosen.
 */
using System.Collections;
using UnityEngine;
using VirtualStudio3.Base3;
using UnityEngine.Events;
using VirtualStudio3.MotionAi3;
using VirtualStudio3.Ui3.Cg3;
using UnityEngine.UI;
using VirtualStudio3.Project3;
using VS4.Osc;

namespace VS4
{
    public class LiveCameraControl4 : MonoBehaviour
    {
        public static readonly UnityEvent<int> onCameraChanged = new UnityEvent<int>();

        private static LiveCameraControl4 _instance;

        [SerializeField]
        private float _cutWaitTime = 0.2f;

        [SerializeField]
        private Button[] _cameraButtons;

        [SerializeField]
        private CgButtonSelection3 _cgSpeed;

        [SerializeField]
        private Button _buttonStop;

        [SerializeField]
        private GameObject _buttonStopCheckmark;

        /// <summary>
        /// Index of the view last cut or moved to; it changes when a move starts, not when it ends.
        /// </summary>
        public static int cameraIndex => _instance._currentCameraIndex;

        /// <summary>
        /// View waiting for its cut or move; stays -1 until the first SetCamera, which Hold checks.
        /// </summary>
        private int _wantedCameraIndex = -1;
        /// <summary>
        /// Room for eight views; Awake fills only as many entries as there are camera buttons.
        /// </summary>
        private readonly Image[] _checkmarks = new Image[8];

        private int _currentCameraIndex;
        /// <summary>
        /// True while a press is inside its cut window, so a second press on the same view cuts
        /// instead of moving.
        /// </summary>
        private bool _waitForCut;
        /// <summary>
        /// True while held; a press on the current view is then still accepted so that it can end
        /// the hold.
        /// </summary>
        private bool _hold;

        [SerializeField]
        private float[] _motionTimes;
        private float _motionTime;

        /// <summary>
        /// _currentRig is the blend's start pose, _nextRig its target and _lerpRig the pose
        /// actually applied, so a new move starts from wherever the last one stopped.
        /// </summary>
        private MotionRigSetting3 _currentRig;
        private MotionRigSetting3 _nextRig;
        private readonly MotionRigSetting3 _lerpRig = new MotionRigSetting3();

        [SerializeField]
        private Color _camNormalColor = Color.black;

        [SerializeField]
        private Color _camActiveColor = Color.red;

        [SerializeField]
        private Color _camWaitColor = Color.yellow;

        [SerializeField]
        private Color _speedNormalColor = Color.black;

        [SerializeField]
        private Color _speedActiveColor = Color.blue;

        private bool _initialized;

        private void Awake()
        {
            _instance = this;

            for (int i = 0; i < _cameraButtons.Length; i++)
            {
                int index = i;
                // Each button needs a child named Checkmark carrying an Image, or this line
                // throws.
                _checkmarks[i] = _cameraButtons[i].transform.Find("Checkmark").GetComponent<Image>();
                _checkmarks[i].enabled = true;
                _checkmarks[i].color = _camNormalColor;
                // index is copied per pass so each listener keeps its own value rather than the
                // shared loop variable.
                _cameraButtons[i].onClick.AddListener(() => SetCamera(index));
            }
        }

        private void Start()
        {
            _cgSpeed.value = 1;
            _cgSpeed.onValueChanged.AddListener(SetMotionSpeed);
            _cgSpeed.recordUndo = false;
            _buttonStop.onClick.AddListener(Hold);
            _buttonStopCheckmark.SetActive(false);
        }

        public static void Initialize(int startCameraIndex)
        {
            _instance._currentRig = new MotionRigSetting3();
            _instance.StartCoroutine(_instance.InitViewpointButtons(startCameraIndex));
        }

        /// <summary>
        /// Startup sweep: lights Hold, then colours every checkmark active, then waiting, then
        /// normal, 0.1 s apart, before choosing speed 1 and the start view. With eight checkmarks
        /// that is 1 s plus 26 waits of 0.1 s, about 3.6 s. _hold is set so the final SetCamera is
        /// accepted even when the start view equals the default current index 0, and so it turns
        /// the hold light off.
        /// </summary>
        private IEnumerator InitViewpointButtons(int startCameraIndex)
        {
            var wait = new WaitForSeconds(0.1f);
            yield return new WaitForSeconds(1f);
            SetHoldActive();
            yield return wait;
            _hold = true;
            for (int i = 0; i < _checkmarks.Length; i++)
            {
                SetCheckmarkActive(i);
                yield return wait;
            }

            for (int i = 0; i < _checkmarks.Length; i++)
            {
                SetCheckmarkWait(i);
                yield return wait;
            }

            for (int i = 0; i < _checkmarks.Length; i++)
            {
                SetCheckmarkNormal(i);
                yield return wait;
            }
            yield return wait;
            SetMotionSpeed(1);
            SetCamera(startCameraIndex);
        }

        public static void HoldRemote()
        {
            _instance.Hold();
        }

        private void Hold()
        {
            // A second hold does nothing, so the checkmarks are not reset again; nor does one
            // before the first view is chosen, which would end the startup sweep.
            if (_hold || _wantedCameraIndex < 0)
                return;

            if (KeyboardInput3.AnyInputFieldHasFocus)
                return;

            // Stopping the coroutines freezes a running blend at its current _lerpRig pose; the
            // next move blends on from there.
            StopAllCoroutines();
            _waitForCut = false;
            SetCheckmarkNormal(_currentCameraIndex);
            SetCheckmarkNormal(_wantedCameraIndex);
            SetHoldActive();
            _hold = true;
        }

        private void SetHoldActive()
        {
            _buttonStopCheckmark.SetActive(true);
            StreamdeckApi.SetHoldButtonActive();
        }

        private void SetHoldNormal()
        {
            _buttonStopCheckmark.SetActive(false);
            StreamdeckApi.SetHoldButtonNormal();
        }

        public static void SetCameraRemote(int index)
        {
            _instance.SetCamera(index);
        }

        private void SetCamera(int index)
        {
            if (KeyboardInput3.AnyInputFieldHasFocus)
                return;
            
            // A repeat press on the current view is ignored unless it ends a hold or falls inside
            // an open cut window.
            if (!_hold && !_waitForCut && index == _currentCameraIndex)
                return;

            if (_hold)
            {
                _hold = false;
                SetHoldNormal();
            }

            // First press: mark the view as waiting and open the cut window.
            if (!_waitForCut)
            {
                StopAllCoroutines();
                _wantedCameraIndex = index;
                StartCoroutine(IeWaitCut());
                return;
            }

            // A different view pressed during the window restarts the window for that view and
            // clears the earlier one's waiting colour.
            if (_waitForCut && index != _wantedCameraIndex)
            {
                StopAllCoroutines();
                SetCheckmarkNormal(_wantedCameraIndex);
                _wantedCameraIndex = index;
                StartCoroutine(IeWaitCut());
                return;
            }

            // Second press on the same view inside the window cuts at once; with 0.2 s, pressing 3
            // and then 3 again 0.1 s later cuts, while a single press moves after 0.2 s.
            if (_waitForCut && index == _wantedCameraIndex)
            {
                CutToNext(index);
            }
        }

        private IEnumerator IeWaitCut()
        {
            SetCheckmarkWait(_wantedCameraIndex);
            _waitForCut = true;
            var t = 0f;
            // Sums frame times, so the default 0.2 s window lasts about 12 frames at 60 fps.
            while (t < _cutWaitTime)
            {
                t += Time.deltaTime;
                yield return null;
            }

            _waitForCut = false;
            MoveToNext(_wantedCameraIndex);
        }

        private void CutToNext(int index)
        {
            // Stops the pending wait and closes the cut window, so the next press starts a new
            // wait.
            StopAllCoroutines();
            _waitForCut = false;
            SetCheckmarkNormal(_currentCameraIndex);
            _currentCameraIndex = index;
            // Takes the rig of this view's saved clip, applies it at once and stores it as the
            // blend pose so a later move starts from here.
            _nextRig =
                MotionAiSystem3.GetMotionRig(ProjectSystem3.currentProject.liveSetting.viewSettingsClips[_currentCameraIndex]);
            MotionAiSystem3.CutApplyRigSettingsToCamera(_nextRig);
            CopyRigSettings(_nextRig, _lerpRig);
            SetCheckmarkActive(_currentCameraIndex);
            onCameraChanged.Invoke(_currentCameraIndex);
            LiveSystem4.editedViewIndex = _currentCameraIndex;
        }

        private void MoveToNext(int index)
        {
            // Index and colours switch when the move starts, so onCameraChanged fires before the
            // camera arrives.
            SetCheckmarkNormal(_currentCameraIndex);
            _currentCameraIndex = index;
            SetCheckmarkActive(_currentCameraIndex);
            // Starts from the pose last applied, which may be partway through an interrupted move.
            CopyRigSettings(_lerpRig, _currentRig);
            _nextRig =
                MotionAiSystem3.GetMotionRig(ProjectSystem3.currentProject.liveSetting.viewSettingsClips[_wantedCameraIndex]);
            StartCoroutine(IeMoveToNext());
            onCameraChanged.Invoke(_currentCameraIndex);
        }


        private IEnumerator IeMoveToNext()
        {
            var t = 0f;
            while (t < 1)
            {
                // Divides by _motionTime, so the blend lasts that many seconds; 2 s at 50 fps adds
                // 0.01 per frame.
                t += Time.deltaTime / _motionTime;
                LerpRig(t);
                MotionAiSystem3.SmoothApplyRigSettingsToCamera(_lerpRig);
                yield return null;
            }

            // Applies exactly 1 at the end because t usually passes 1 on the last frame.
            LerpRig(1);
            MotionAiSystem3.SmoothApplyRigSettingsToCamera(_lerpRig);
            // Only the first move that finishes calls OnLiveCameraReady.
            if (!_initialized)
            {
                LiveSystem4.OnLiveCameraReady();
                _initialized = true;
            }
        }

        /// <summary>
        /// Copies the six dolly, lift and boom values one by one, so source and target stay
        /// separate objects.
        /// </summary>
        private void CopyRigSettings(MotionRigSetting3 source, MotionRigSetting3 target)
        {
            target.dollyX = source.dollyX;
            target.dollyZ = source.dollyZ;
            target.lift = source.lift;
            target.boomTurn = source.boomTurn;
            target.boomTilt = source.boomTilt;
            target.boomLength = source.boomLength;
        }

        private void LerpRig(float t)
        {
            // Reshapes linear t with the SmoothInOut curve before blending, so moves ease in and
            // out.
            t = MotionAiBase3.motionCurves[MotionCurveType3.SmoothInOut].Evaluate(t);
            _lerpRig.Lerp(_currentRig, _nextRig, t);
        }

        private void SetCheckmarkNormal(int index)
        {
            _checkmarks[index].color = _camNormalColor;
            StreamdeckApi.SetViewpointNormal(index);
        }

        private void SetCheckmarkActive(int index)
        {
            _checkmarks[index].color = _camActiveColor;
            StreamdeckApi.SetViewpointActive(index);
            LiveSystem4.editedViewIndex = _currentCameraIndex;
        }

        private void SetCheckmarkWait(int index)
        {
            _checkmarks[index].color = _camWaitColor;
            StreamdeckApi.SetViewpointWait(index);
        }

        public static void SetSpeedRemote(int index)
        {
            _instance.SetMotionSpeed(index);
        }

        private void SetMotionSpeed(int speedIndex)
        {
            if (KeyboardInput3.AnyInputFieldHasFocus)
                return;
            
            _cgSpeed.value = speedIndex;
            // speedIndex picks a duration from _motionTimes; keys Q, W and E give 0, 1 and 2, and
            // only those three values update the speed key lights.
            _motionTime = _motionTimes[speedIndex];
            if (speedIndex == 0)
            {
                StreamdeckApi.SetSpeedButtonActive(0);
                StreamdeckApi.SetSpeedButtonNormal(1);
                StreamdeckApi.SetSpeedButtonNormal(2);
            }
            else if (speedIndex == 1)
            {
                StreamdeckApi.SetSpeedButtonNormal(0);
                StreamdeckApi.SetSpeedButtonActive(1);
                StreamdeckApi.SetSpeedButtonNormal(2);
            }
            else if (speedIndex == 2)
            {
                StreamdeckApi.SetSpeedButtonNormal(0);
                StreamdeckApi.SetSpeedButtonNormal(1);
                StreamdeckApi.SetSpeedButtonActive(2);
            }
        }

        private void Update()
        {
            CameraControlKeys();
        }

        private void CameraControlKeys()
        {
            // The else-if chain takes at most one view key per frame; Escape and the speed keys
            // are checked on their own.
            if (Input.GetKeyDown(KeyCode.Alpha1))
                SetCamera(0);
            else if (Input.GetKeyDown(KeyCode.Alpha2))
                SetCamera(1);
            else if (Input.GetKeyDown(KeyCode.Alpha3))
                SetCamera(2);
            else if (Input.GetKeyDown(KeyCode.Alpha4))
                SetCamera(3);
            else if (Input.GetKeyDown(KeyCode.Alpha5))
                SetCamera(4);
            else if (Input.GetKeyDown(KeyCode.Alpha6))
                SetCamera(5);
            else if (Input.GetKeyDown(KeyCode.Alpha7))
                SetCamera(6);
            else if (Input.GetKeyDown(KeyCode.Alpha8))
                SetCamera(7);

            if (Input.GetKeyDown(KeyCode.Escape))
                Hold();

            if (Input.GetKeyDown(KeyCode.Q))
                SetMotionSpeed(0);
            if (Input.GetKeyDown(KeyCode.W))
                SetMotionSpeed(1);
            if (Input.GetKeyDown(KeyCode.E))
                SetMotionSpeed(2);
        }
    }
}
