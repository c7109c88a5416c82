/*
 * Inspector for the project's lighting. Each toggle change goes straight to an Api3 setter and
 * records an undo step, and opening the panel copies the current project's castShadows and
 * showLightRig into the toggles.
 */
using UnityEngine;
using UnityEngine.UI;
using VirtualStudio3.Base3;
using VirtualStudio3.Project3;

namespace VirtualStudio3.Ui3.Inspector
{
    /// <summary>
    /// The project's lighting settings: shadows and the light rig.
    /// </summary>
    public class UiLightingPanel3 : MonoBehaviour, IInspectorPanel
    {
        [SerializeField] private Toggle _toggleCastShadows;
        [SerializeField] private Toggle _toggleShowLightRig;

        private void Awake()
        {
            _toggleCastShadows.onValueChanged.AddListener(delegate(bool isOn) { Api3.SetCastShadows(isOn); UndoHandler.RecordUndo(); });
            _toggleShowLightRig.onValueChanged.AddListener(delegate(bool isOn) { Api3.SetShowLightRig(isOn); UndoHandler.RecordUndo(); });
        }

        public void OnOpen(InspectorArgs args)
        {
            ProjectSettings3 settings = ProjectSystem3.currentProject.projectSettings;
            // Set without notify, so opening the panel calls no setter and records no undo step.
            _toggleCastShadows.SetIsOnWithoutNotify(settings.castShadows);
            _toggleShowLightRig.SetIsOnWithoutNotify(settings.showLightRig);
        }

        public void OnClose()
        {
        }
    }
}
