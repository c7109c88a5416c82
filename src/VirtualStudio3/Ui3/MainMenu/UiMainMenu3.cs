/*
 * Fills the main menu's popups once, at start, from the command groups. Each entry is a copy of a
 * hidden template with a label, shortcut text and a click handler that runs its command and then
 * closes the popups. A spacer copy goes before any entry that asks for one. The project name
 * changes only when UpdateProjectName is called, through the static instance set in Awake.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VirtualStudio3.Base3;
using VirtualStudio3.Project3;

namespace VirtualStudio3.Ui3.MainMenu
{
    /// <summary>
    /// Shows the project name and fills popup i (_popupContents[i]) with the entries of
    /// MenuCommandsHandler3.popupGroups[i]. Each entry is named "Menu_" + its command.
    /// </summary>
    public class UiMainMenu3 : MonoBehaviour
    {
        private static UiMainMenu3 _instance;

        [SerializeField] private TMP_Text _textProjectName;
        /// <summary>
        /// Content i takes group i of MenuCommandsHandler3.popupGroups, so there must be at least
        /// as many groups as contents.
        /// </summary>
        [SerializeField] private Transform[] _popupContents;
        [SerializeField] private GameObject _entryTemplate;
        [SerializeField] private GameObject _spacerTemplate;

        private void Awake()
        {
            _instance = this;
            // The templates are hidden so that only their copies show, and each copy is activated
            // once it is filled in.
            _entryTemplate.SetActive(false);
            _spacerTemplate.SetActive(false);
        }

        private void OnDestroy()
        {
            _instance = null;
        }

        private void Start()
        {
            for (int i = 0; i < _popupContents.Length; i++)
            {
                foreach (MenuCommandDescription3 desc in MenuCommandsHandler3.popupGroups[i].menuCommands)
                {
                    AddEntry(desc, _popupContents[i]);
                }
            }
        }

        /// <summary>
        /// An opened project shows the name from its info, otherwise the name of the last saved or
        /// loaded file.
        /// </summary>
        public static void UpdateProjectName()
        {
            _instance._textProjectName.text = ProjectSystem3.currentProjectInfo != null ? ProjectSystem3.currentProjectInfo.name : Api3.currentProjectName;
        }

        private void AddEntry(MenuCommandDescription3 desc, Transform content)
        {
            if (desc.insertSpaceBefore)
            {
                Instantiate(_spacerTemplate, content).SetActive(true);
            }

            GameObject g = Instantiate(_entryTemplate, content);
            g.name = "Menu_" + desc.command;
            g.transform.Find("Label").GetComponent<TMP_Text>().text = desc.label;
            g.transform.Find("Shortcut").GetComponent<TMP_Text>().text = GetShortcutText(desc);

            Button button = g.GetComponent<Button>();
            // An inactive command still gets an entry, but the entry can't be clicked.
            button.interactable = desc.active;
            // The command is copied into a local, so the click handler keeps the command of its
            // own entry.
            MenuCommand3 command = desc.command;
            button.onClick.AddListener(delegate
            {
                MenuCommandsApi3.ExecuteMenuCommand(command);
                UIMainMenuPopups3.Close();
            });
            g.SetActive(true);
        }

        private static string GetShortcutText(MenuCommandDescription3 desc)
        {
            if (desc.key == KeyCode.None)
            {
                return string.Empty;
            }

            // KeyCode.S with both flags gives "Cmd+Alt+S", and with neither flag it gives "S".
            return (desc.useCommandKey ? "Cmd+" : "") + (desc.useOptionKey ? "Alt+" : "") + desc.key;
        }
    }
}
