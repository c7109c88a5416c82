/*
 * Inspector for marker clips that adds the view framing, view offset and motion settings from the
 * clip's motionAiParams to the base panel. Awake joins the four button selections, which record
 * their own undo, and the numeric fields, whose undo is recorded in the base Join. Fill shows the
 * stored values again after each edit.
 */
using TMPro;
using UnityEngine;
using VirtualStudio3.Base3;
using VirtualStudio3.MotionAi3;
using VirtualStudio3.Ui3.Cg3;

namespace VirtualStudio3.Ui3.Inspector
{
    /// <summary>
    /// The view of a marker clip (in live mode the view of a camera): what it frames, the offset
    /// from that framing and the motion around it. The selections hold one button per enum value.
    /// </summary>
    public class UiMarkerPanel3 : UiClipPanel3
    {
        [SerializeField] private CgButtonSelection3 _selectionCenterOfInterest;
        [SerializeField] private CgButtonSelection3 _selectionViewSize;
        [SerializeField] private CgButtonSelection3 _selectionViewAlignment;
        [SerializeField] private CgButtonSelection3 _selectionViewDirection;
        [SerializeField] private TMP_InputField _inputHorizontal;
        [SerializeField] private TMP_InputField _inputHeight;
        [SerializeField] private TMP_InputField _inputDistance;
        [SerializeField] private TMP_InputField _inputDirection;
        [SerializeField] private TMP_InputField _inputLineOfSight;
        [SerializeField] private TMP_InputField _inputStrength;
        [SerializeField] private TMP_InputField _inputSpeed;
        [SerializeField] private TMP_InputField _inputStress;
        [SerializeField] private TMP_InputField _inputVariant;

        protected override void Awake()
        {
            base.Awake();
            // Each button's index is cast to the enum, so the selection's buttons must follow the
            // enum's integer order.
            Join(_selectionCenterOfInterest, v => Api3.Set_MarkerClip_ViewSetting_CenterOfInterest((CenterOfInterest3)v));
            Join(_selectionViewSize, v => Api3.Set_MarkerClip_ViewSetting_ViewSize((ViewSize3)v));
            Join(_selectionViewAlignment, v => Api3.Set_MarkerClip_ViewSetting_ViewAlignment((ViewAlignment3)v));
            Join(_selectionViewDirection, v => Api3.Set_MarkerClip_ViewSetting_ViewDirection((ViewDirection3)v));
            // Offset and motion fields pass the parsed float as typed, and Fill then shows
            // whatever the setter stored.
            Join(_inputHorizontal, Api3.Set_MarkerClip_ViewOffset_Horizontal);
            Join(_inputHeight, Api3.Set_MarkerClip_ViewOffset_Height);
            Join(_inputDistance, Api3.Set_MarkerClip_ViewOffset_Distance);
            Join(_inputDirection, Api3.Set_MarkerClip_ViewOffset_Direction);
            Join(_inputLineOfSight, Api3.Set_MarkerClip_ViewOffset_LineOfSight);
            Join(_inputStrength, Api3.Set_MarkerClip_MotionAi_Strength);
            Join(_inputSpeed, Api3.Set_MarkerClip_MotionAi_Speed);
            Join(_inputStress, Api3.Set_MarkerClip_MotionAi_Stress);
            // Variant is an integer, so the typed float is rounded first: 2.6 is sent as 3, and
            // Fill then shows 3 in the field.
            Join(_inputVariant, v => Api3.Set_MarkerClip_MotionAi_Variant(Mathf.RoundToInt(v)));
        }

        protected override void Fill()
        {
            base.Fill();
            // Fill needs motionAiParams and its viewSetting, viewOffset and motionAi parts to be
            // set on the clip.
            MotionAiParams3 p = _clip.motionAiParams;
            _selectionCenterOfInterest.value = (int)p.viewSetting.centerOfInterest;
            _selectionViewSize.value = (int)p.viewSetting.viewSize;
            _selectionViewAlignment.value = (int)p.viewSetting.viewAlignment;
            _selectionViewDirection.value = (int)p.viewSetting.viewDirection;
            Show(_inputHorizontal, p.viewOffset.horizontal);
            Show(_inputHeight, p.viewOffset.height);
            Show(_inputDistance, p.viewOffset.distance);
            Show(_inputDirection, p.viewOffset.direction);
            Show(_inputLineOfSight, p.viewOffset.lineOfSight);
            Show(_inputStrength, p.motionAi.strength);
            Show(_inputSpeed, p.motionAi.speed);
            Show(_inputStress, p.motionAi.stress);
            // The integer variant is widened to float for Show, which prints it without a
            // fraction, such as 3.
            Show(_inputVariant, p.motionAi.variant);
        }
    }
}
