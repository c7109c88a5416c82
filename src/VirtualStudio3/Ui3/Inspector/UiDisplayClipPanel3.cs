/*
 * Inspector for display clips that adds media audio volume and sync delay to the base clip panel.
 * Both fields edit the selection through Api3 and are shown only when the clip has media audio
 * parameters.
 */
using TMPro;
using UnityEngine;
using VirtualStudio3.Base3;

namespace VirtualStudio3.Ui3.Inspector
{
    /// <summary>
    /// A display clip: the audio of its video. Images have no audio, so the group is hidden.
    /// </summary>
    public class UiDisplayClipPanel3 : UiClipPanel3
    {
        [SerializeField] private GameObject _groupAudio;
        [SerializeField] private TMP_InputField _inputVolume;
        [SerializeField] private TMP_InputField _inputDelayFrames;

        protected override void Awake()
        {
            base.Awake();
            Join(_inputVolume, Api3.Set_MediaClip_Audio_Volume);
            Join(_inputDelayFrames, Api3.Set_MediaClip_Audio_DelayFrames);
        }

        protected override void Fill()
        {
            base.Fill();
            // Hidden fields are not refilled, so they keep their earlier text.
            _groupAudio.SetActive(_clip.mediaAudioParams != null);
            if (_clip.mediaAudioParams != null)
            {
                Show(_inputVolume, _clip.mediaAudioParams.volume);
                Show(_inputDelayFrames, _clip.mediaAudioParams.syncDelayFrames);
            }
        }
    }
}
