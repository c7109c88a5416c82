/*
 * Inspector for overlay clips. It extends the display clip panel, so the base wiring adds name,
 * active, locked and media audio before opacity, black removal and the key toggle.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VirtualStudio3.Base3;

namespace VirtualStudio3.Ui3.Inspector
{
    /// <summary>
    /// An overlay clip: the audio of a display clip plus opacity, black removal and keying.
    /// </summary>
    public class UiOverlayClipPanel3 : UiDisplayClipPanel3
    {
        [SerializeField] private TMP_InputField _inputOpacity;
        [SerializeField] private TMP_InputField _inputRemoveBlack;
        [SerializeField] private Toggle _toggleKeyActive;

        protected override void Awake()
        {
            base.Awake();
            Join(_inputOpacity, Api3.Set_OverlayClip_Opacity);
            Join(_inputRemoveBlack, Api3.Set_OverlayClip_RemoveBlack);
            // Through the base Join, the toggle records undo and refills the panel after each
            // change.
            Join(_toggleKeyActive, Api3.Set_OverlayClip_KeyActive);
        }

        protected override void Fill()
        {
            base.Fill();
            // Set after the base fills audio, whether or not that group is hidden.
            Show(_inputOpacity, _clip.overlayParams.opacity);
            Show(_inputRemoveBlack, _clip.overlayParams.removeBlack);
            _toggleKeyActive.SetIsOnWithoutNotify(_clip.overlayParams.keyActive);
        }
    }
}
