/*
 * Turns Escape, Backspace and Space into ApiEvents3 key handlers each frame, except in Live mode,
 * where none are handled. A key is ignored while a TextMeshPro input field holds focus, so typing
 * in a text box does not delete clips or start playback.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

namespace VirtualStudio3.Base3
{
    public class KeyboardInput3 : MonoBehaviour
    {
        /// <summary>
        /// True while either Shift key is held.
        /// </summary>
        public static bool holdShift => Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);

        private void Update()
        {
            if (Api3.applicationMode == ApplicationMode.Live)
            {
	            return;
            }
            
	        if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Returning ends this frame's checks; since focus is the same for all three keys,
                // the later keys would be ignored anyway.
                if (AnyInputFieldHasFocus)
                {
                    return;
                }

                ApiEvents3.OnKey_Escape();
            }

            if (Input.GetKeyDown(KeyCode.Backspace))
            {
                if (AnyInputFieldHasFocus)
                {
                    return;
                }

                ApiEvents3.OnKey_Backspace();
            }

            if (Input.GetKeyDown(KeyCode.Space))
            {
                if (AnyInputFieldHasFocus)
                {
                    return;
                }

                ApiEvents3.OnKey_Space();
            }
        }

        public static bool AnyInputFieldHasFocus
        {
            get
            {
                GameObject selected = EventSystem.current.currentSelectedGameObject;
                return selected != null && selected.GetComponent<TMP_InputField>() != null;
            }
        }
    }
}
