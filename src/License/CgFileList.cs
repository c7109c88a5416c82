/*
 * Builds a file and folder browser from template rows, with one instance serving two modes. Open
 * lists subfolders and the files that match a type and an extension, and SelectFolder lists only
 * subfolders, reporting each folder it enters. Both modes rebuild _items for each listing and
 * store the current folder in _directoryInfo. Home and Up are rewired on every call so that they
 * re-enter the same mode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VirtualStudio3.Base3;

namespace License
{
    public class CgFileList : MonoBehaviour
    {
        [SerializeField] private Button buttonHome;
        [SerializeField] private Button buttonUp;
        [SerializeField] private TMP_Text textPath;
        [SerializeField] private GameObject directoryTemplate;
        [SerializeField] private GameObject imageTemplate;
        [SerializeField] private GameObject objectTemplate;
        [SerializeField] private GameObject licenseTemplate;
        [SerializeField] private GameObject projectTemplate;

        /// <summary>
        /// Used as the fallback for folders that are missing and for the root "/", so listing never
        /// goes above this path.
        /// </summary>
        private string _homePath = "/Volumes";
        private DirectoryInfo _directoryInfo;
        private BrowseFileType _type;
        private string _extension;
        private UnityAction<string> _onLoad;
        private UnityAction<string> _onSelect;
        /// <summary>
        /// Holds the rows cloned for the current listing, and is passed to ClearAll before each new
        /// listing is built.
        /// </summary>
        private List<GameObject> _items = new List<GameObject>();

        /// <summary>
        /// Templates stay inactive so that only the clones show, and each clone is placed under its
        /// template's parent.
        /// </summary>
        private void Awake()
        {
            directoryTemplate.SetActive(false);
            imageTemplate.SetActive(false);
            objectTemplate.SetActive(false);
            licenseTemplate.SetActive(false);
            projectTemplate.SetActive(false);
        }

        /// <summary>
        /// Home and Up call Open without canChangeDirectory, so the default true applies and
        /// navigating through them shows the buttons and path text again.
        /// </summary>
        public void Open(string directory, BrowseFileType type, string extension, UnityAction<string> onLoad, bool canChangeDirectory = true)
        {
            buttonHome.gameObject.SetActive(canChangeDirectory);
            buttonHome.onClick.RemoveAllListeners();
            buttonHome.onClick.AddListener(() =>
            {
                Open(_homePath, _type, _extension, _onLoad);
            });
            
            buttonUp.gameObject.SetActive(canChangeDirectory);
            buttonUp.onClick.RemoveAllListeners();
            buttonUp.onClick.AddListener(() =>
            {
                // Up from /Volumes yields "/", which the check below maps back to /Volumes, so Up
                // stops at the home path.
                string parentDirectory = _directoryInfo.Parent.FullName;
                Open(parentDirectory, _type, _extension, _onLoad);
            });
            
            _items.ClearAll();
            // These fields are read by the Home and Up handlers at click time, so those handlers
            // reuse this call's type, extension and callback.
            _type = type;
            _extension = extension;
            _onLoad = onLoad;
            textPath.gameObject.SetActive(canChangeDirectory);
            // The requested path is displayed before the fallback runs, so a missing folder is
            // still shown while the home path is listed.
            textPath.text = directory;
            
            if (!Directory.Exists(directory))
                directory = _homePath;

            if (directory == "/")
                directory = _homePath;

            _directoryInfo = new DirectoryInfo(directory);

            // With navigation disabled, no folder rows are made and only matching files are
            // listed.
            if (canChangeDirectory)
            {
                DirectoryInfo[] directories = _directoryInfo.GetDirectories();
                foreach (DirectoryInfo di in directories)
                {
                    // At the home path the entry named "Macintosh HD" is skipped, and anywhere
                    // else dot-prefixed entries are skipped as hidden.
                    if (directory == _homePath && di.Name == "Macintosh HD")
                        continue;
                    if (di.Name.StartsWith("."))
                        continue;

                    GameObject item = Instantiate(directoryTemplate, directoryTemplate.transform.parent);
                    item.SetActive(true);
                    _items.Add(item);

                    item.transform.Find("Label").GetComponent<TMP_Text>().text = di.Name;
                    // The click handler captures this call's parameters, not the fields, so a
                    // subfolder opens with the same type, extension and callback.
                    item.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        Open(di.FullName, type, extension, onLoad);
                    });
                }
            }
            
            FileInfo[] files = _directoryInfo.GetFiles();
            foreach (FileInfo fi in files)
            {
                if (fi.Name.StartsWith("."))
                    continue;
                // Case is ignored and a leading dot is optional: extension "JSON" or ".json"
                // becomes ".json", which matches "scene.Json".
                if (fi.Extension.ToLower() != "." + extension.Replace(".", "").ToLower())
                    continue;

                // The type selects the template for the row. For a type with no branch here, no
                // file rows are made.
                if (type == BrowseFileType.Image)
                {
                    // images
                    GameObject item = Instantiate(imageTemplate, imageTemplate.transform.parent);
                    item.SetActive(true);
                    _items.Add(item);
                    
                    item.transform.Find("Label").GetComponent<TMP_Text>().text = fi.Name;
                    item.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        // The clicked row is marked before the callback gets the file's full path.
                        SelectItem(item);
                        onLoad.Invoke(fi.FullName);
                    });
                }
                else if (type == BrowseFileType.Object)
                {
                    // object
                    GameObject item = Instantiate(objectTemplate, objectTemplate.transform.parent);
                    item.SetActive(true);
                    _items.Add(item);
                    
                    item.transform.Find("Label").GetComponent<TMP_Text>().text = fi.Name;
                    item.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        SelectItem(item);
                        onLoad.Invoke(fi.FullName);
                    });
                }
                else if (type == BrowseFileType.License)
                {
                    // licenses
                    GameObject item = Instantiate(licenseTemplate, licenseTemplate.transform.parent);
                    item.SetActive(true);
                    _items.Add(item);
                    
                    item.transform.Find("Label").GetComponent<TMP_Text>().text = fi.Name;
                    item.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        SelectItem(item);
                        onLoad.Invoke(fi.FullName);
                    });
                }
                else if (type == BrowseFileType.Project)
                {
                    // projects
                    if (fi.Name == "__DefaultProject__.json")
                        continue;
                    
                    GameObject item = Instantiate(projectTemplate, projectTemplate.transform.parent);
                    item.SetActive(true);
                    _items.Add(item);

                    item.transform.Find("Label").GetComponent<TMP_Text>().text = fi.Name.Replace(".json", "");
                    item.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        SelectItem(item);
                        onLoad.Invoke(fi.FullName);
                    });
                }
            }
        }

        /// <summary>
        /// Enables the checkmark only on the given row. Every row in _items, folder rows included,
        /// is looked up for a "Checkmark" child with an Image.
        /// </summary>
        void SelectItem(GameObject itemToSelect)
        {
            foreach (var item in _items)
            {
                item.transform.Find("Checkmark").GetComponent<Image>().enabled = item == itemToSelect;
            }
        }

        /// <summary>
        /// Sets up folder-only browsing. The visibility of Home, Up and the path text is left as
        /// the last Open set it, and the file settings stored by Open are not changed.
        /// </summary>
        public void SelectFolder(string directory, UnityAction<string> onSelect)
        {
            _onSelect = onSelect;
            
            buttonHome.onClick.RemoveAllListeners();
            buttonHome.onClick.AddListener(() =>
            {
                SelectFolder(_homePath, onSelect);
            });
            
            buttonUp.onClick.RemoveAllListeners();
            buttonUp.onClick.AddListener(() =>
            {
                string parentDirectory = _directoryInfo.Parent.FullName;
                SelectFolder(parentDirectory, onSelect);
            });
            
            // The callback gets the path as requested, before the fallback. So "/" is reported as
            // "/" even though /Volumes is listed, which UiLicenseExport then refuses.
            _onSelect.Invoke(directory);
            _items.ClearAll();
            
            textPath.text = directory;
            
            if (!Directory.Exists(directory))
                directory = _homePath;

            if (directory == "/")
                directory = _homePath;

            _directoryInfo = new DirectoryInfo(directory);

            DirectoryInfo[] directories = _directoryInfo.GetDirectories();
            foreach (DirectoryInfo di in directories)
            {
                if (directory == _homePath && di.Name == "Macintosh HD")
                    continue;
                if (di.Name.StartsWith("."))
                    continue;

                GameObject item = Instantiate(directoryTemplate, directoryTemplate.transform.parent);
                item.SetActive(true);
                _items.Add(item);

                item.transform.Find("Label").GetComponent<TMP_Text>().text = di.Name;
                item.GetComponent<Button>().onClick.AddListener(() =>
                {
                    SelectFolder(di.FullName, onSelect);
                });
            }
        }
    }
}
