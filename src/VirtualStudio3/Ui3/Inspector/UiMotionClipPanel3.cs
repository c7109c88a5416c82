using UnityEngine;
using VirtualStudio3.Base3;
using VirtualStudio3.Ui3.Cg3;

namespace VirtualStudio3.Ui3.Inspector
{
    /// <summary>
    /// A motion clip: its motion curve, one button per MotionCurveType3 value.
    /// </summary>
    public class UiMotionClipPanel3 : UiClipPanel3
    {
        [SerializeField] private CgButtonSelection3 _selectionCurve;

        protected override void Awake()
        {
            base.Awake();
            Join(_selectionCurve, Api3.Set_MotionClip_MotionSetting_Curve);
        }

        protected override void Fill()
        {
            base.Fill();
            _selectionCurve.value = (int)_clip.motionAiParams.motionCurveType;
        }
    }
}
