/*
 * Collects small static utilities: remembering a directory per PlayerPrefs key with a Desktop
 * fallback, converting frame counts to and from minutes, seconds and frames, creating GUID
 * strings, and probing a URL with a shared HttpClient.
 */
using System;
using System.IO;
using System.Net.Http;
using UnityEngine;
using UnityEngine.Events;

namespace VirtualStudio3.Base3
{
    public static class Helpers3
    {
        public static string ReadDirectoryFromPrefs(string prefsKey)
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            if (PlayerPrefs.HasKey(prefsKey))
            {
                path = PlayerPrefs.GetString(prefsKey);
            }
            
            // Falls back to the Desktop when the key is missing, the stored value is empty, or the
            // folder no longer exists.
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }

            return path;
        }
        
        public static void SaveDirectoryToPrefs(string prefsKey, string filePath)
        {
            // Stores the folder of the given file, not the file path itself.
            string path = Path.GetDirectoryName(filePath);
            PlayerPrefs.SetString(prefsKey, path);
        }
        
        public static string FormatTime(int totalFrames, float fps)
        {
            // Example: 95 frames at 25 fps gives 3.8 seconds, so 0 minutes, 3 seconds and 95 % 25
            // = 20 frames, printed as 00:03:20. Minutes are not folded into hours.
            float secondsTotal = totalFrames/fps;
            int minutes = Mathf.FloorToInt(secondsTotal/60);
            int seconds = Mathf.FloorToInt(secondsTotal%60);
            int frame = Mathf.FloorToInt(totalFrames%fps);
            return string.Format("{0:D2}:{1:D2}:{2:D2}", minutes, seconds, frame);
        }
        
        public static void FormatTime(int totalFrames, float fps, out int minutes, out int seconds, out int frames)
        {
            float secondsTotal = totalFrames/fps;
            minutes = Mathf.FloorToInt(secondsTotal/60);
            seconds = Mathf.FloorToInt(secondsTotal%60);
            frames = Mathf.FloorToInt(totalFrames%fps);
        }
        
        public static string CreateUid()
        {
            return Guid.NewGuid().ToString();
        }
        
        /// <summary>
        /// Reverses FormatTime for whole frame rates: 0 minutes, 3 seconds and 20 frames at 25
        /// gives 0 + 75 + 20 = 95.
        /// </summary>
        public static int ParseTime(int min, int sec, int frm, int frameRate)
        {
            return (min * 60 * frameRate) + (sec * frameRate) + frm;
        }
        
        private static HttpClient _client;
        
        public static async void CheckUrlReachability(string url, UnityAction onSuccess, UnityAction onFailure)
        {
            if (_client == null)
            {
                // One HttpClient is created on first use and reused for all later checks.
                _client = new HttpClient();
            }

            try
            {
                HttpResponseMessage response = await _client.GetAsync(url);
                // Only a 2xx status calls onSuccess; other statuses and any thrown exception call
                // onFailure.
                if (response.IsSuccessStatusCode)
                {
                    onSuccess?.Invoke();
                }
                else
                {
                    onFailure?.Invoke();
                }
            }
            catch
            {
                onFailure?.Invoke();
            }
        }
    }
}
