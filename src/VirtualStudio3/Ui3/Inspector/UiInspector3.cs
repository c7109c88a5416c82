/*
 * Routes the clip selection to inspector panels: doUpdateInspector calls UpdateFromSelection,
 * which picks an InspectorPanel value and passes it to OpenPanel. OpenPanel closes the entry
 * recorded in _openPanel, opens the new one and announces it through onPanelChanged. The static
 * methods reach everything through _instance, so they need a scene instance whose Awake has run.
 */
using UnityEngine;
using UnityEngine.Events;
using VirtualStudio3.Base3;
using VirtualStudio3.Composition3;

namespace VirtualStudio3.Ui3.Inspector
{
    /// <summary>
    /// Keeps one inspector panel open; each selection change opens the selected clip's panel.
    /// _panels is indexed by InspectorPanel; the None entry stays empty.
    /// </summary>
    public class UiInspector3 : MonoBehaviour
    {
        private static UiInspector3 _instance;

        public static readonly UnityEvent<InspectorPanel> onPanelChanged = new UnityEvent<InspectorPanel>();

        [SerializeField] private UiInspectorPanel3[] _panels;

        /// <summary>
        /// Starts at the enum's zero value, whose entry is the one closed by the first OpenPanel
        /// call.
        /// </summary>
        private InspectorPanel _openPanel;

        private void Awake()
        {
            _instance = this;
            ApiEvents3.doUpdateInspector.AddListener(UpdateFromSelection);
        }

        private void OnDestroy()
        {
            _instance = null;
            ApiEvents3.doUpdateInspector.RemoveListener(UpdateFromSelection);
            // Listeners belong to the scene that added them.
            onPanelChanged.RemoveAllListeners();
        }

        public static void OpenPanel(InspectorPanel panel, InspectorArgs args = null)
        {
            // The old panel is closed even when it equals the new one, so reopening runs Close
            // then Open and refills it from the current selection; null entries are skipped.
            UiInspectorPanel3 current = _instance._panels[(int)_instance._openPanel];
            if (current != null)
            {
                current.Close();
            }

            _instance._openPanel = panel;
            UiInspectorPanel3 next = _instance._panels[(int)panel];
            if (next != null)
            {
                next.Open(args);
            }

            onPanelChanged.Invoke(panel);
        }

        /// <summary>
        /// Opens the panel for the selected clip's type; clips of different types block editing.
        /// </summary>
        public static void UpdateFromSelection()
        {
            if (ClipSelection3.selection.Count == 0)
            {
                OpenPanel(InspectorPanel.None);
                return;
            }

            CompositionClip3 clip = ClipSelection3.selectedClip;
            // The first selected clip is the reference; for example, an Actor clip and a Marker
            // selected together open BlockMultiEdit.
            if (ClipSelection3.selection.Exists(c => c.clipType != clip.clipType))
            {
                OpenPanel(InspectorPanel.BlockMultiEdit);
                return;
            }

            InspectorPanel panel = clip.clipType switch
            {
                CompositionClipType3.Actor => InspectorPanel.ActorClip,
                CompositionClipType3.Display => InspectorPanel.DisplayClip,
                CompositionClipType3.Overlay => InspectorPanel.OverlayClip,
                CompositionClipType3.Motion => InspectorPanel.MotionClip,
                CompositionClipType3.Marker => InspectorPanel.Marker,
                _ => InspectorPanel.None
            };
            // Clip types without a case open None, which only closes the current panel.
            OpenPanel(panel);
        }
    }
}
