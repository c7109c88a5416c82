/*
 * Provides keyboard shortcuts for the menus. The popups array, set up in the scene, groups command
 * descriptions per menu. On each frame with a key press, every description is checked for its key
 * plus an exact match of the Command and Option modifiers, and a match is run through
 * MenuCommandsApi3. Several descriptions can fire in the same frame if they all match, and the
 * static popupGroups exposes the same array to other code while an instance exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

namespace VirtualStudio3.Base3
{
    /// <summary>
    /// Serializable so that menus can be filled in on the component in the scene.
    /// </summary>
    [System.Serializable]
    public class MenuPopupDescription3
    {
        public string name;
        public MenuGroup3 menuGroup;
        public MenuCommandDescription3[] menuCommands;
    }

    public class MenuCommandsHandler3 : MonoBehaviour
    {
        private static MenuCommandsHandler3 _instance;
        public MenuPopupDescription3[] popups;
        /// <summary>
        /// Reads through the current instance, which is cleared in OnDestroy, so a live instance is
        /// required.
        /// </summary>
        public static MenuPopupDescription3[] popupGroups => _instance.popups;

        private void Awake()
        {
            _instance = this;
        }

        private void OnDestroy()
        {
            _instance = null;
        }

        private void Update()
        {
            // Nothing is scanned on frames without a new key press.
            if (!Input.anyKeyDown)
            {
                return;
            }

            foreach (MenuPopupDescription3 popup in popups)
            {
                foreach (MenuCommandDescription3 desc in popup.menuCommands)
                {
                    if (Input.GetKeyDown(desc.key))
                    {
                        if (desc.useCommandKey != commandKeyIsPressed)
                        {
                            // The scan goes on, so a later binding for the same key with these
                            // modifiers still fires.
                            continue;
                        }

                        if (desc.useOptionKey != optionKeyIsPressed)
                        {
                            continue;
                        }

                        // A shortcut without modifiers is suppressed while a text field has focus.
                        // Returning stops the whole scan for this frame, so no later binding fires
                        // either.
                        if (!desc.useOptionKey && !desc.useCommandKey && AnyInputFieldHasFocus)
                        {
                            return;
                        }

                        MenuCommandsApi3.ExecuteMenuCommand(desc.command);
                    }
                }
            }
        }

        private bool optionKeyIsPressed => Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);
        private bool commandKeyIsPressed => Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand);

        private bool AnyInputFieldHasFocus
        {
            get
            {
                GameObject selected = EventSystem.current.currentSelectedGameObject;

                bool result = selected != null && selected.GetComponent<TMP_InputField>() != null;

                Debug.Log("AnyInputFieldHasFocus: " + result);
                return result;
            }
        }
    }
}
