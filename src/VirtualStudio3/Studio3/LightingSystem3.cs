using UnityEngine;
using VirtualStudio3.Base3;
using VirtualStudio3.Project3;

namespace VirtualStudio3.Studio3
{
    /// <summary>
    /// Applies the project's lighting settings to the studio: the shadow objects follow castShadows,
    /// the light rig follows showLightRig. Runs again whenever a project is loaded.
    /// </summary>
    public class LightingSystem3 : MonoBehaviour
    {
        private static LightingSystem3 _instance;

        [SerializeField] private GameObject[] _shadows;
        [SerializeField] private GameObject _lightRig;

        private void Awake()
        {
            _instance = this;
            ApiEvents3.onProjectLoaded.AddListener(Apply);
        }

        private void OnDestroy()
        {
            ApiEvents3.onProjectLoaded.RemoveListener(Apply);
            _instance = null;
        }

        public static void Apply()
        {
            ProjectSettings3 settings = ProjectSystem3.currentProject.projectSettings;
            foreach (GameObject shadow in _instance._shadows)
            {
                shadow.SetActive(settings.castShadows);
            }

            _instance._lightRig.SetActive(settings.showLightRig);
        }
    }
}
