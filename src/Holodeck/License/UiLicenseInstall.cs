/*
 * Shows a panel for choosing a license file with the hlf extension and passes its path to the
 * caller. Open rewires both buttons, then starts the file list in the last used folder or in
 * /Volumes and records each selection. Install only fires for an existing file, and either button
 * hides the panel.
 */
using System.IO;
using License;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Holodeck.License
{
    public class UiLicenseInstall : MonoBehaviour
    {
        [SerializeField]
        private GameObject viewport;

        [SerializeField]
        private Button buttonInstall;

        [SerializeField]
        private Button buttonCancel;

        [SerializeField]
        private CgFileList fileList;

        /// <summary>
        /// Set by the file list callback and never cleared, so a later Open can install the earlier
        /// selection.
        /// </summary>
        private string _path;

        private string _pathKey = "last_license_path";


        private void Awake()
        {
            viewport.SetActive( false );
        }

        public void Open( UnityAction<string> onInstall, UnityAction onCancel )
        {
            // Cleared first so that reopening the panel does not stack callbacks from earlier Open
            // calls.
            buttonInstall.onClick.RemoveAllListeners();
            buttonInstall.onClick.AddListener( () =>
            {
                if ( string.IsNullOrEmpty( _path ) || !File.Exists( _path ) )
                {
                    Debug.Log( "No valid path: " + _path );
                    return;
                }

                onInstall?.Invoke( _path );
                viewport.SetActive( false );
            } );

            buttonCancel.onClick.RemoveAllListeners();
            buttonCancel.onClick.AddListener( () =>
            {
                onCancel?.Invoke();
                viewport.SetActive( false );
            } );

            string path = "/Volumes";

            if ( PlayerPrefs.HasKey( _pathKey ) )
            {
                path = PlayerPrefs.GetString( _pathKey );
            }

            // Covers a stored folder that no longer exists.
            if ( !Directory.Exists( path ) )
            {
                path = "/Volumes";
            }

            fileList.Open( path, BrowseFileType.License, "hlf", ( selectedPath ) =>
            {
                _path = selectedPath;
                // Stores the folder rather than the file, so the next Open starts browsing there.
                PlayerPrefs.SetString( _pathKey, new FileInfo( _path ).DirectoryName );
            }, true );
            
            viewport.SetActive( true );
        }
    }
}
