/*
 * Shows a folder picker for exporting a license request. The picker reuses CgFileList in folder
 * mode and remembers the last chosen folder in PlayerPrefs. Export hands the chosen folder to the
 * caller and closes the dialog, and Cancel closes it and calls the optional cancel callback.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace License
{
    public class UiLicenseExport : MonoBehaviour
    {
        [SerializeField] private GameObject viewport;
        [SerializeField] private Button buttonExport;
        [SerializeField] private Button buttonCancel;
        [SerializeField] private CgFileList fileList;
        
        private string _pathKey = "last_license_path";
        private string _path;

        private void Awake()
        {
            viewport.SetActive(false);
        }

        public void Open(UnityAction<string> onExport, UnityAction onCancel)
        {
            buttonCancel.onClick.RemoveAllListeners();
            buttonCancel.onClick.AddListener(() =>
            {
                viewport.SetActive(false);
                onCancel?.Invoke();
            });

            buttonExport.onClick.RemoveAllListeners();
            buttonExport.onClick.AddListener(() =>
            {
                // Refuses an empty path, the root and the home path, and keeps the dialog open so
                // the user can pick a real folder.
                if (string.IsNullOrEmpty(_path) || _path == "/" || _path == "/Volumes")
                {
                    Debug.Log($"No valid export path: {_path}");
                    return;
                }

                viewport.SetActive(false);
                onExport.Invoke(_path);
            });
            
            // Starts at the remembered folder if it still exists, and otherwise at /Volumes.
            string path = "/Volumes";
            if (PlayerPrefs.HasKey(_pathKey))
                path = PlayerPrefs.GetString(_pathKey);
            if (!Directory.Exists(path))
                path = "/Volumes";
            
            // SelectFolder calls back at once, so _path and the stored preference hold the start
            // folder before any click, and they update on each folder entered.
            fileList.SelectFolder(path, (selectedPath) =>
            {
                _path = selectedPath;
                PlayerPrefs.SetString(_pathKey, _path);
            });

            viewport.SetActive(true);
        }
    }
}
