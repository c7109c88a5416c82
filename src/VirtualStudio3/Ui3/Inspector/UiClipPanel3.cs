using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VirtualStudio3.Base3;
using VirtualStudio3.Composition3;
using VirtualStudio3.Ui3.Cg3;

namespace VirtualStudio3.Ui3.Inspector
{
    /// <summary>
    /// An inspector panel of the selected clip: name, active and locked, plus the controls of the
    /// derived panel. Every change goes to Api3's setter (which acts on the whole selection), is
    /// recorded for undo and then shows the clip's stored values again, so values a setter refused
    /// (locked clip) or changed (presets, rounding) are seen.
    /// </summary>
    public abstract class UiClipPanel3 : MonoBehaviour, IInspectorPanel
    {
        [SerializeField] private TMP_InputField _inputClipName;
        [SerializeField] private Toggle _toggleClipActive;
        [SerializeField] private Toggle _toggleClipLocked;

        /// <summary>
        /// The selected clip when the panel opened.
        /// </summary>
        protected CompositionClip3 _clip;

        protected virtual void Awake()
        {
            _inputClipName.onEndEdit.AddListener(delegate(string text) { Api3.Set_Clip_Name(text); Edited(); });
            Join(_toggleClipActive, Api3.Set_Clip_Active);
            Join(_toggleClipLocked, Api3.Set_Clip_Locked);
        }

        public void OnOpen(InspectorArgs args)
        {
            _clip = ClipSelection3.selectedClip;
            Fill();
        }

        public void OnClose()
        {
        }

        /// <summary>
        /// Shows the clip's stored values in the controls without raising their events.
        /// </summary>
        protected virtual void Fill()
        {
            _inputClipName.text = _clip.clipParams.name;
            _toggleClipActive.SetIsOnWithoutNotify(_clip.clipParams.isActive);
            _toggleClipLocked.SetIsOnWithoutNotify(_clip.clipParams.isLocked);
        }

        private void Edited()
        {
            UndoHandler.RecordUndo();
            Fill();
        }

        protected void Join(Toggle toggle, UnityAction<bool> setter)
        {
            toggle.onValueChanged.AddListener(delegate(bool isOn) { setter(isOn); Edited(); });
        }

        /// <summary>
        /// Text that is no number changes nothing.
        /// </summary>
        protected void Join(TMP_InputField field, UnityAction<float> setter)
        {
            field.onEndEdit.AddListener(delegate(string text)
            {
                if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                {
                    setter(value);
                    UndoHandler.RecordUndo();
                }
                Fill();
            });
        }

        /// <summary>
        /// The button selection records the undo itself after a click.
        /// </summary>
        protected void Join(CgButtonSelection3 selection, UnityAction<int> setter)
        {
            selection.onValueChanged.AddListener(delegate(int value) { setter(value); Fill(); });
        }

        protected static void Show(TMP_InputField field, float value)
        {
            field.text = value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
