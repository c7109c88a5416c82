/*
 * On Start, hands the state chosen on this component to ApplicationQuitHandler3 and switches to a
 * windowed resolution, 1600 by 900 unless changed.
 */
using UnityEngine;

namespace VirtualStudio3.Base3
{
    public class ApplicationStateSetup : MonoBehaviour
    {
        public ApplicationState applicationState;
        public int screenWidth = 1600;
        public int screenHeight = 900;

        private void Start()
        {
            ApplicationQuitHandler3.applicationState = applicationState;
            Screen.SetResolution(screenWidth, screenHeight, FullScreenMode.Windowed);
        }
    }
}
