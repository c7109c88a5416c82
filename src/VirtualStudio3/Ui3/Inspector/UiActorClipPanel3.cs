/*
 * Edits an actor clip in the inspector. Awake wires every control to an Api3 setter through the
 * base Join helpers. The base, keyer and colour setters take the index of the actor picked in
 * _selectionActor, while the layout and audio setters act on the clip as a whole. Fill writes the
 * stored values back into the controls, first for the clip and then for actorSettings[actorIndex],
 * so switching actor or finishing an edit refreshes every field. Setting selection values or field
 * text in Fill raises none of the events joined here, so filling never feeds back into a setter.
 */
using System.Globalization;
using TMPro;
using UnityEngine;
using VirtualStudio3.Actor3;
using VirtualStudio3.Audio3;
using VirtualStudio3.Base3;
using VirtualStudio3.Ui3.Cg3;

namespace VirtualStudio3.Ui3.Inspector
{
    /// <summary>
    /// An actor clip: its video layout, the base, keyer and colour settings of the actor chosen
    /// with _selectionActor, and the audio of clips made from media (the live actor clip has none,
    /// so the group is hidden). _inputsEdgeCrop holds left, right, top and bottom.
    /// </summary>
    public class UiActorClipPanel3 : UiClipPanel3
    {
        [SerializeField] private CgButtonSelection3 _selectionActor;
        [SerializeField] private CgButtonSelection3 _selectionVideoLayout;
        [SerializeField] private CgButtonSelection3 _selectionPosition;
        [SerializeField] private TMP_InputField _inputBodySize;
        [SerializeField] private TMP_InputField _inputFitScale;
        [SerializeField] private TMP_InputField _inputFitHorizontal;
        [SerializeField] private TMP_InputField _inputFitVertical;
        [SerializeField] private CgButtonSelection3 _selectionBackgroundType;
        [SerializeField] private CgButtonSelection3 _selectionKeyType;
        [SerializeField] private TMP_InputField _inputKeyHue;
        [SerializeField] private TMP_InputField _inputBackground;
        [SerializeField] private TMP_InputField _inputForeground;
        [SerializeField] private TMP_InputField _inputEdgeSoftness;
        [SerializeField] private TMP_InputField _inputSpillSuppress;
        [SerializeField] private TMP_InputField[] _inputsEdgeCrop;
        [SerializeField] private TMP_InputField _inputBrightness;
        [SerializeField] private TMP_InputField _inputContrast;
        [SerializeField] private TMP_InputField _inputSaturation;
        [SerializeField] private TMP_InputField _inputTemperature;
        [SerializeField] private TMP_InputField _inputSharpen;
        [SerializeField] private GameObject _groupAudio;
        [SerializeField] private TMP_InputField _inputVolume;
        [SerializeField] private TMP_InputField _inputCompressorThreshold;
        [SerializeField] private TMP_InputField _inputCompressorMakeUpGain;
        [SerializeField] private TMP_InputField _inputEqLow;
        [SerializeField] private TMP_InputField _inputEqMid;
        [SerializeField] private TMP_InputField _inputEqHigh;
        [SerializeField] private TMP_InputField _inputDelayFrames;

        /// <summary>
        /// Read when each setter runs rather than when Awake wires it, so an edit goes to the actor
        /// chosen at that moment.
        /// </summary>
        private int actorIndex => _selectionActor.value;

        protected override void Awake()
        {
            base.Awake();
            // Choosing an actor only changes which settings are shown, so the click records no
            // undo step.
            _selectionActor.recordUndo = false;
            // Starts on the first actor: actorIndex is 0 until a button is clicked, and this
            // assignment only moves the checkmark without raising onValueChanged.
            _selectionActor.value = 0;
            // A click refills all controls with the newly chosen actor's settings.
            _selectionActor.onValueChanged.AddListener(delegate { Fill(); });
            Join(_selectionVideoLayout, Api3.Set_ActorClip_VideoLayout);
            // The button index is cast straight to the enum, so button order must match the enum's
            // integer values; the second button sends (ActorPosition3)1.
            Join(_selectionPosition, v => Api3.Set_ActorClip_Base_Position(actorIndex, (ActorPosition3)v));
            Join(_inputBodySize, v => Api3.Set_ActorClip_Base_BodySize(actorIndex, v));
            Join(_inputFitScale, v => Api3.Set_ActorClip_Base_FitScale(actorIndex, v));
            Join(_inputFitHorizontal, v => Api3.Set_ActorClip_Base_FitHorizontal(actorIndex, v));
            Join(_inputFitVertical, v => Api3.Set_ActorClip_Base_FitVertical(actorIndex, v));
            Join(_selectionBackgroundType, v => Api3.Set_ActorClip_Keyer_BackgroundType(actorIndex, (ActorBackgroundType3)v));
            Join(_selectionKeyType, v => Api3.Set_ActorClip_Keyer_KeyType(actorIndex, (ActorKeyType3)v));
            Join(_inputKeyHue, v => Api3.Set_ActorClip_Keyer_Hue(actorIndex, v));
            Join(_inputBackground, v => Api3.Set_ActorClip_Keyer_Background(actorIndex, v));
            Join(_inputForeground, v => Api3.Set_ActorClip_Keyer_Foreground(actorIndex, v));
            Join(_inputEdgeSoftness, v => Api3.Set_ActorClip_Keyer_EdgeSoftness(actorIndex, v));
            Join(_inputSpillSuppress, v => Api3.Set_ActorClip_Keyer_SpillSuppress(actorIndex, v));
            // The other three sides are shown in their fields, so the crop is read from all four.
            foreach (TMP_InputField field in _inputsEdgeCrop)
            {
                // Each side's field sends a full EdgeCrop3. The edited field's text has already
                // passed TryParse in Join, and the other fields hold what Fill last showed,
                // because every ended edit calls Fill. Typing 5 in the left field sends left 5,
                // with right, top and bottom taken unchanged from their fields.
                Join(field, delegate
                {
                    Api3.Set_ActorClip_Keyer_EdgeCrop(actorIndex, new EdgeCrop3
                    {
                        left = Number(_inputsEdgeCrop[0]), right = Number(_inputsEdgeCrop[1]),
                        top = Number(_inputsEdgeCrop[2]), bottom = Number(_inputsEdgeCrop[3])
                    });
                });
            }
            Join(_inputBrightness, v => Api3.Set_ActorClip_Color_Brightness(actorIndex, v));
            Join(_inputContrast, v => Api3.Set_ActorClip_Color_Contrast(actorIndex, v));
            Join(_inputSaturation, v => Api3.Set_ActorClip_Color_Saturation(actorIndex, v));
            Join(_inputTemperature, v => Api3.Set_ActorClip_Color_Temperature(actorIndex, v));
            Join(_inputSharpen, v => Api3.Set_ActorClip_Color_Sharpen(actorIndex, v));
            // Audio setters take no actor index, because these values belong to the clip. Their
            // fields are hidden when the clip has no audio parameters.
            Join(_inputVolume, Api3.Set_ActorClip_Audio_Volume);
            Join(_inputCompressorThreshold, Api3.Set_ActorClip_Audio_CompressorThreshold);
            Join(_inputCompressorMakeUpGain, Api3.Set_ActorClip_Audio_CompressorMakeUpGain);
            Join(_inputEqLow, Api3.Set_ActorClip_Audio_EqLow);
            Join(_inputEqMid, Api3.Set_ActorClip_Audio_EqMid);
            Join(_inputEqHigh, Api3.Set_ActorClip_Audio_EqHigh);
            Join(_inputDelayFrames, Api3.Set_ActorClip_Audio_DelayFrames);
        }

        protected override void Fill()
        {
            base.Fill();
            _selectionVideoLayout.value = (int)_clip.actorParams.videoLayout;
            // actorIndex must be a valid index into actorSettings, so the actor buttons must not
            // outnumber the stored actors.
            ActorSettings3 a = _clip.actorParams.actorSettings[actorIndex];
            _selectionPosition.value = (int)a.baseSettings.actorPosition;
            Show(_inputBodySize, a.baseSettings.bodySize);
            Show(_inputFitScale, a.baseSettings.fitScale);
            Show(_inputFitHorizontal, a.baseSettings.fitHorizontal);
            Show(_inputFitVertical, a.baseSettings.fitVertical);
            _selectionBackgroundType.value = (int)a.keyerSettings.backgroundType;
            _selectionKeyType.value = (int)a.keyerSettings.keyType;
            Show(_inputKeyHue, a.keyerSettings.keyHue);
            Show(_inputBackground, a.keyerSettings.background);
            Show(_inputForeground, a.keyerSettings.foreground);
            Show(_inputEdgeSoftness, a.keyerSettings.edgeSoftness);
            Show(_inputSpillSuppress, a.keyerSettings.spillSuppress);
            EdgeCrop3 crop = a.keyerSettings.edgeCrop;
            // These indices must stay in step with the ones read in Awake, or an edit would write
            // one side's value into another side.
            Show(_inputsEdgeCrop[0], crop.left);
            Show(_inputsEdgeCrop[1], crop.right);
            Show(_inputsEdgeCrop[2], crop.top);
            Show(_inputsEdgeCrop[3], crop.bottom);
            Show(_inputBrightness, a.colorSettings.brightness);
            Show(_inputContrast, a.colorSettings.contrast);
            Show(_inputSaturation, a.colorSettings.saturation);
            Show(_inputTemperature, a.colorSettings.colorTemperature);
            Show(_inputSharpen, a.colorSettings.sharpen);
            ActorAudioParams3 audio = _clip.actorAudioParams;
            // While hidden, the audio fields keep the text of the last clip that had audio.
            _groupAudio.SetActive(audio != null);
            if (audio != null)
            {
                Show(_inputVolume, audio.volume);
                Show(_inputCompressorThreshold, audio.compressorThreshold);
                Show(_inputCompressorMakeUpGain, audio.compressorMakeUpGain);
                Show(_inputEqLow, audio.eqLow);
                Show(_inputEqMid, audio.eqMid);
                Show(_inputEqHigh, audio.eqHigh);
                Show(_inputDelayFrames, audio.syncDelayFrames);
            }
        }

        /// <summary>
        /// Parses with the invariant culture to match Show, so text such as 0.25 reads the same
        /// under any system locale. It is only reached for fields whose text came from Show or
        /// passed TryParse.
        /// </summary>
        private static float Number(TMP_InputField field)
        {
            return float.Parse(field.text, CultureInfo.InvariantCulture);
        }
    }
}
