/*
 * Fetches a bundle catalogue, images and bundle files over HTTP through one scene instance that
 * runs the coroutines. Each public static entry first checks its URL with
 * Helpers3.CheckUrlReachability and only starts a coroutine on the instance if the URL is
 * reachable. That instance is set in Awake, so Awake must have run before any call. Results and
 * errors come back through callbacks, not return values. Downloaded bundles are written to a Tmp
 * folder under the persistent data path, which Awake wipes and recreates, so files from an earlier
 * run are gone once this component wakes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using VirtualStudio3.Base3;

namespace VirtualStudio3.Project3
{
    /// <summary>
    /// One catalogue entry as read by DownloadBundlesDb; icon is marked NonSerialized, so
    /// serializers that honour the attribute leave it out and it must be filled separately.
    /// </summary>
    [Serializable]
    public class ProjectBundleInfo3
    {
        public string name;
        public string info;
        public string uid;
        public string iconUrl;
        public string bundleUrl;
        public float bundleMegabytes;
        [NonSerialized] public Texture2D icon;
    }

    public class DownloadHandler3 : MonoBehaviour
    {
        private static DownloadHandler3 _instance;
        /// <summary>
        /// Static so the static download methods and coroutines can reach it; only valid after
        /// Awake has set it.
        /// </summary>
        private static string _tmpDownloadPath;

        #region Unity

        private void Awake()
        {
            _instance = this;

            _tmpDownloadPath = Path.Combine(Application.persistentDataPath, "Tmp");

            // Deleting recursively and then creating leaves an empty folder, whether or not one
            // existed before.
            if (Directory.Exists(_tmpDownloadPath))
                Directory.Delete(_tmpDownloadPath, true);
            Directory.CreateDirectory(_tmpDownloadPath);
        }

        private void OnDestroy() => _instance = null;

        #endregion

        #region API

        /// <summary>
        /// Turns the option's JSON reply into a list of bundle entries; errors are logged and then
        /// passed on unchanged.
        /// </summary>
        public static void DownloadBundlesDb(string option, UnityAction<List<ProjectBundleInfo3>> onLoaded, UnityAction<string> onError)
        {
            DownloadJson(option,
                json =>
                {
                    var bundles = (List<ProjectBundleInfo3>) Serializer.Deserialize(typeof(List<ProjectBundleInfo3>), json);
                    onLoaded(bundles);
                },
                error =>
                {
                    Debug.Log("Server error:\n" + error);
                    onError(error);
                }
            );
        }
        
        /// <summary>
        /// Reachability is checked against configUrl, the same URL the coroutine posts to, so an
        /// unreachable server fails fast with a fixed message.
        /// </summary>
        public static void DownloadJson(string option, UnityAction<string> onFinish, UnityAction<string> onError)
        {
            Helpers3.CheckUrlReachability(AppConfiguration.configUrl,
                () =>
                {
                    _instance.StartCoroutine(_instance.DownloadJsonCoroutine(option, onFinish, onError));
                },
                () =>
                {
                    onError("Can't reach url.");
                }
            );
        }

        private IEnumerator DownloadJsonCoroutine(string option, UnityAction<string> onFinish, UnityAction<string> onError)
        {
            var form = new WWWForm();
            // The server receives the requested option and the configured token as form fields.
            form.AddField("option", option);
            form.AddField("token", AppConfiguration.token);

            using (var www = UnityWebRequest.Post(AppConfiguration.configUrl, form))
            {
                yield return www.SendWebRequest();

                if (www.result != UnityWebRequest.Result.Success)
                {
                    var error = www.error;
                    // If the request reports no error text, the download handler's error is used
                    // instead.
                    if (string.IsNullOrEmpty(error))
                        error = www.downloadHandler.error;
                    
                    onError(error);
                }
                else if (!www.downloadHandler.text.StartsWith("valid_json_"))
                    onError("Invalid database");
                else
                    onFinish(www.downloadHandler.text.Remove(0, "valid_json_".Length));
            }
        }

        /// <summary>
        /// Has no error callback: an unreachable URL or a failed request both end with
        /// onFinish(null), so callers must check for null.
        /// </summary>
        public static void DownloadImage(string url, UnityAction<Texture2D> onFinish)
        {
            Helpers3.CheckUrlReachability(url,
                () =>
                {
                    _instance.StartCoroutine(_instance.DownloadImageCoroutine(url, onFinish));
                },
                () =>
                {
                    onFinish(null);
                }
            );
        }

        private IEnumerator DownloadImageCoroutine(string url, UnityAction<Texture2D> onFinish)
        {
            using var www = UnityWebRequestTexture.GetTexture(url);

            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
                onFinish(null);
            }
            else
            {
                // The cast holds because GetTexture creates the request with a texture download
                // handler.
                var texture = ((DownloadHandlerTexture) www.downloadHandler).texture;
                onFinish(texture);
            }
        }

        public static void DownloadProjectBundle(ProjectBundleInfo3 bundleInfo, UnityAction<string, ProjectBundleInfo3> onFinish, UnityAction<float> onProgress, UnityAction<string> onError)
        {
            Debug.Log("DownloadProjectBundle -> CheckUrlReachability: " + bundleInfo.bundleUrl);
            
            Helpers3.CheckUrlReachability(bundleInfo.bundleUrl,
                () =>
                {
                    _instance.StartCoroutine(_instance.DownloadProjectBundleCoroutine(bundleInfo, onFinish, onProgress, onError));
                },
                () =>
                {
                    onError("Can't reach url.");
                }
            );
        }

        private IEnumerator DownloadProjectBundleCoroutine(ProjectBundleInfo3 bundleInfo, UnityAction<string, ProjectBundleInfo3> onFinish, UnityAction<float> onProgress, UnityAction<string> onError)
        {
            using var www = UnityWebRequest.Get(bundleInfo.bundleUrl);
            
            // Not yielded, so the loop below can poll every frame and report downloadProgress,
            // which runs from 0 to 1.
            www.SendWebRequest();
            
            while(!www.isDone)
            {
                onProgress(www.downloadProgress);
                if (www.error != null)
                    onError(www.error);
                yield return null;
            }

            if (www.result != UnityWebRequest.Result.Success)
                onError(www.error);
            else
            {
                var bytes = www.downloadHandler.data;
                
                // A fresh uid per download keeps files from colliding in the Tmp folder; the path
                // is handed to onFinish so the caller can use the file.
                var path = Path.Combine(_tmpDownloadPath, Helpers3.CreateUid());
                File.WriteAllBytes(path, bytes);
                
                onFinish(path, bundleInfo);
            }
        }

        #endregion
        
    }
}
