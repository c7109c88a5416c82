/*
 * Intercepts quit requests through Application.wantsToQuit, which is registered at startup without
 * needing a component in the scene. In the Editor and Live states it autosaves, returns to the
 * project manager and cancels the quit, while any other state lets the application close.
 */
using UnityEngine;
using VirtualStudio3.Scenes3;

namespace VirtualStudio3.Base3
{
    public class ApplicationQuitHandler3 : MonoBehaviour
    {
        public static ApplicationState applicationState = ApplicationState.ProjectManager;

        [RuntimeInitializeOnLoadMethod]
        private static void RunOnStart()
        {
            Application.wantsToQuit += WantsToQuit;
        }

        private static bool WantsToQuit()
        {
            switch (applicationState)
            {
	            case ApplicationState.Editor:
                    Api3.AutoSave();
	                ScenesHandler3.OpenProjectsManagerFromEditor(true);
		            return false;
                
	            case ApplicationState.Live:
		            Api3.AutoSave();
		            ScenesHandler3.OpenProjectsManagerFromLive(true);
		            return false;
                
                default:
                    return true;
            }
        }
    }
}
