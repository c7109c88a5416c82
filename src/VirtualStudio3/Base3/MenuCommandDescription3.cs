/*
 * Plain serializable data describing a menu entry: label, command, shortcut key with modifier
 * flags, spacing and active flag.
 */
using UnityEngine;

namespace VirtualStudio3.Base3
{
    [System.Serializable]
    public class MenuCommandDescription3
    {
        public string label;
        public MenuCommand3 command;
        public bool useCommandKey;
        public bool useOptionKey;
        public KeyCode key;
        public bool insertSpaceBefore;
        /// <summary>
        /// Starts true, so new entries are active unless set otherwise.
        /// </summary>
        public bool active = true;
    }
}
