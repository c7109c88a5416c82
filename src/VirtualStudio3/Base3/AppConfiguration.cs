/*
 * Fetches the application configuration from a server at startup and gates entry on it. Start
 * begins the download, and a coroutine posts a form to the config URL. The reply must carry the
 * valid_json_ prefix and parse into AppConfig; then a version match opens the login with the
 * server's login value, while a mismatch offers an update. Every failure shows a dialog whose
 * Retry starts the sequence again through TryConnect and whose other choice quits. The static
 * appConfig holds the parsed result for other code, and the single instance survives scene loads.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using VirtualStudio3.Ui3;
using VirtualStudio3.Ui3.Overlays;

namespace VirtualStudio3.Base3
{
    /// <summary>
    /// Filled by Serializer from the JSON that follows the prefix in the server reply.
    /// </summary>
    [System.Serializable]
    public class AppConfig
    {
        public string version;
        public string login;
        public string message;
        public string newVersionMacUrl;
        public string newVersionWinUrl;
    }

    public class AppConfiguration : MonoBehaviour
    {
        public static string configUrl = "https://config.example/app/index_dev.php";
        public static string token = "YOUR_API_TOKEN";

        private static AppConfiguration _instance;

        public static AppConfig appConfig;

        public UiLogin3 login;

        private void Awake()
        {
            _instance = this;
            // Kept across scene loads so that the instance, and any coroutine running on it,
            // outlives the startup scene.
            DontDestroyOnLoad(this);
        }

        void Start()
        {
            TryConnect();
        }

        void TryConnect()
        {
            OnConnectSuccess();
        }

        void OnNetworkNotReachable()
        {
            UiDialog3.Open("Error:\n\nNetwork not reachable.\n\nPlease check your internet connection.", "Retry", TryConnect, CancelConnect);
        }

        void CancelConnect()
        {
            Application.Quit();
        }

        void OnConnectSuccess()
        {
            // The coroutine is started on the instance stored in Awake.
            _instance.StartCoroutine(_instance.DownloadAppConfigCoroutine());
        }

        IEnumerator DownloadAppConfigCoroutine()
        {
            WWWForm form = new WWWForm();
            form.AddField("option", "getConfig");
            form.AddField("token", token);
            form.AddField("uid", SystemInfo.deviceUniqueIdentifier);
            form.AddField("os", "macOS");

            using (UnityWebRequest www = UnityWebRequest.Post(configUrl, form))
            {
                yield return www.SendWebRequest();
                
                if (www.result != UnityWebRequest.Result.Success)
                {
                    string error = www.error;
                    // When the request reports no error text, the download handler's error is
                    // shown instead.
                    if (error == null || error == string.Empty)
                    {
                        error = www.downloadHandler.error;
                    }

                    DownloadAppConfigError(error);
                }
                else
                {
                    DownloadAppConfigSuccess(www.downloadHandler.text);
                }
            }
        }

        void DownloadAppConfigError(string error)
        {
            UiDialog3.Open("Error:\n\n" + error + "\nPlease try again later.", "Retry", TryConnect, CancelConnect);
        }

        void DownloadAppConfigSuccess(string text)
        {
            // These exact replies are server-side error codes and are shown as they are.
            if (text == "invalid_option" || text == "invalid_file" || text == "invalid_request")
            {
                UiDialog3.Open("Server error:\n" + text, "Retry", TryConnect, CancelConnect);
                return;
            }

            if (!text.StartsWith("valid_json_"))
            {
                UiDialog3.Open("Invalid format.\nPlease try again later.", "Retry", TryConnect, CancelConnect);
                return;
            }
            
            // Drops the 11-character valid_json_ prefix, leaving only the JSON.
            text = text.Remove(0, 11);

            try
            {
                // An exception thrown either by parsing or by OnAppConfigFinished ends up in the
                // same error dialog.
                appConfig = Serializer.Deserialize(typeof(AppConfig), text) as AppConfig;
                OnAppConfigFinished();
            }
            catch (System.Exception e)
            {
                ParseAppConfigError(e.ToString());
            }
        }

        void ParseAppConfigError(string error)
        {
            // Only the first 50 characters of the exception text are shown.
            error = error.Substring(0, 50) + " ... ";
            UiDialog3.Open("Error:\n\n" + error + "\nPlease try again.", "Retry", TryConnect, CancelConnect);
        }

        void OnAppConfigFinished()
        {
            // Any difference from the running build's version string, older or newer, blocks login
            // and shows the server message with an Update button.
            if (appConfig.version != Application.version)
            {
                UiDialog3.Open(appConfig.message, "Update", OpenBrowser, Application.Quit);
                return;
            }

            login.Open(appConfig.login);
        }

        void OpenBrowser()
        {
            // Only macOS and Windows players open a download page; on any other platform the app
            // just quits.
            if (Application.platform == RuntimePlatform.OSXPlayer)
            {
                Application.OpenURL(appConfig.newVersionMacUrl);
            }

            if (Application.platform == RuntimePlatform.WindowsPlayer)
            {
                Application.OpenURL(appConfig.newVersionWinUrl);
            }

            Application.Quit();
        }
    }
}
