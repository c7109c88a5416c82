/*
 * Keeps the project's media pool: the item list lives in memory and in a JSON file in the
 * project's media folder, and each item's PNG icon sits in the icons folder under its uid. Every
 * path comes from ProjectSystem3.currentProjectInfo, so Initialize and imports need the current
 * project set first. Initialize reads the list and reloads icons. A dialog import runs through
 * ImportMediaFileAndAddToMediaPool, which copies the file, makes the icon, saves the list and
 * raises the pool update; RemoveItem deletes that file and icon and saves again.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using VirtualStudio3.Base3;
using VirtualStudio3.Composition3;
using VirtualStudio3.Project3;
using VirtualStudio3.Timing3;

namespace VirtualStudio3.Media3
{
    /// <summary>
    /// The project's media pool: files are copied into the media folder and listed in
    /// mediaPool.json there; each item's icon is "uid.png" in the icons folder.
    /// </summary>
    public static class MediaFileHandler3
    {
        private const string _mediaListFileName = "mediaPool.json";
        /// <summary>
        /// Separate prefs keys let the image and video dialogs each reopen in the folder last used
        /// for their kind.
        /// </summary>
        private const string _lastImportImageKey = "_lastImportDirectory";
        private const string _lastImportVideoKey = "_lastImportVideo";
        /// <summary>
        /// Icon width in pixels; the video placeholder gets 256 * 9 / 16 = 144 rows, a 16:9 box.
        /// </summary>
        private const int _iconWidth = 256;

        /// <summary>
        /// Until Initialize replaces it, the pool lists no items; GetMediaItems returns this
        /// object's list, so a later Initialize hands callers a different list.
        /// </summary>
        private static MediaPoolInfo3 _mediaPoolInfo = new MediaPoolInfo3();

        public static void Initialize()
        {
            string path = Path.Combine(ProjectSystem3.currentProjectInfo.mediaPath, _mediaListFileName);
            // A project with no list file yet starts with an empty pool.
            _mediaPoolInfo = File.Exists(path)
                ? (MediaPoolInfo3)Serializer.Deserialize(typeof(MediaPoolInfo3), File.ReadAllText(path))
                : new MediaPoolInfo3();

            // Icons are not in the JSON, so they are reloaded from disk; an item whose icon file
            // is missing keeps a null icon.
            foreach (MediaPoolItem3 item in _mediaPoolInfo.mediaItems)
            {
                if (File.Exists(GetIconPath(item)))
                {
                    item.icon = MediaImporter3.LoadImage(GetIconPath(item));
                }
            }

            ApiEvents3.Do_UpdateMediaPool();
        }

        /// <summary>
        /// Copies the file into the media folder, adds the item with its icon, saves the list and
        /// refreshes the pool before calling onAdded.
        /// </summary>
        public static void ImportMediaFileAndAddToMediaPool(string path, MediaType3 type, UnityAction<MediaPoolItem3> onAdded)
        {
            string mediaPath = ProjectSystem3.currentProjectInfo.mediaPath;
            string name = Path.GetFileNameWithoutExtension(path);
            string fileName = Path.GetFileName(path);
            // Each item owns its file: a taken name gets the first free "_1", "_2", ... suffix.
            for (int i = 1; File.Exists(Path.Combine(mediaPath, fileName)); i++)
            {
                fileName = name + "_" + i + Path.GetExtension(path);
            }

            string targetPath = Path.Combine(mediaPath, fileName);
            // The folder is made before the copy so the first import into a new project has
            // somewhere to go; the loop above keeps File.Copy from meeting an existing target.
            Directory.CreateDirectory(mediaPath);
            File.Copy(path, targetPath);

            // A fresh uid per import keeps icon files of two imports of the same source apart.
            var item = new MediaPoolItem3 { uid = Helpers3.CreateUid(), customName = name, fileName = fileName, type = type };
            if (type == MediaType3.Image)
            {
                item.icon = CreateIcon(MediaImporter3.LoadImage(targetPath));
            }
            else
            {
                // Videos get their length from the file and an out point at its end; the icon is a
                // blank 16:9 texture.
                item.durationFrames = ReadVideoDurationFrames(targetPath);
                item.outFrame = item.durationFrames;
                item.icon = new Texture2D(_iconWidth, _iconWidth * 9 / 16);
            }

            Directory.CreateDirectory(ProjectSystem3.currentProjectInfo.iconsPath);
            // Saved under the uid so GetIconPath finds it when Initialize reloads icons.
            File.WriteAllBytes(GetIconPath(item), item.icon.EncodeToPNG());

            _mediaPoolInfo.mediaItems.Add(item);
            SaveMediaList();
            ApiEvents3.Do_UpdateMediaPool();
            // onAdded runs last, after the list is saved and the pool update is raised.
            onAdded?.Invoke(item);
        }

        public static List<MediaPoolItem3> GetMediaItems()
        {
            return _mediaPoolInfo.mediaItems;
        }

        public static MediaPoolItem3 GetMediaItemById(string uid)
        {
            return _mediaPoolInfo.mediaItems.FirstOrDefault(item => item.uid == uid);
        }

        public static void RemoveItem(MediaPoolItem3 item, UnityAction onRemoved)
        {
            File.Delete(Path.Combine(ProjectSystem3.currentProjectInfo.mediaPath, item.fileName));
            File.Delete(GetIconPath(item));
            _mediaPoolInfo.mediaItems.Remove(item);
            SaveMediaList();

            // Clears the selection so it holds no item that is gone from the pool.
            if (Api3.selectedMediaPoolItem == item)
            {
                Api3.selectedMediaPoolItem = null;
            }

            ApiEvents3.Do_UpdateMediaPool();
            onRemoved?.Invoke();
        }

        public static void SaveMediaList()
        {
            string mediaPath = ProjectSystem3.currentProjectInfo.mediaPath;
            // Total size in GiB (bytes / 2^30): files of 536870912 and 0 bytes give 0.5; a missing
            // file counts as 0.
            _mediaPoolInfo.mediaGigaBytes = _mediaPoolInfo.mediaItems
                .Select(item => new FileInfo(Path.Combine(mediaPath, item.fileName)))
                .Sum(file => file.Exists ? file.Length : 0) / 1073741824f;
            Directory.CreateDirectory(mediaPath);
            File.WriteAllText(Path.Combine(mediaPath, _mediaListFileName), Serializer.Serialize(typeof(MediaPoolInfo3), _mediaPoolInfo, true));
        }

        public static void OpenFileBrowserToImportImage()
        {
            OpenFileBrowserToImport("Import Image", _lastImportImageKey, new[] { "png", "jpg", "jpeg" }, MediaType3.Image);
        }

        public static void OpenFileBrowserToImportVideo()
        {
            OpenFileBrowserToImport("Import Video", _lastImportVideoKey, new[] { "mp4", "mov" }, MediaType3.Video);
        }

        private static void OpenFileBrowserToImport(string title, string prefsKey, string[] extensions, MediaType3 type)
        {
            MediaFileBrowser3.OpenFileAsync(title, Helpers3.ReadDirectoryFromPrefs(prefsKey), extensions, path =>
            {
                // A cancelled dialog gives an empty path.
                if (string.IsNullOrEmpty(path))
                {
                    return;
                }

                Helpers3.SaveDirectoryToPrefs(prefsKey, path);
                ImportMediaFileAndAddToMediaPool(path, type, null);
            });
        }

        private static string GetIconPath(MediaPoolItem3 item)
        {
            return Path.Combine(ProjectSystem3.currentProjectInfo.iconsPath, item.uid + ".png");
        }

        /// <summary>
        /// Scales the image to the icon width, keeping its aspect.
        /// </summary>
        private static Texture2D CreateIcon(Texture2D image)
        {
            // Multiplying before dividing keeps precision: a 1920x1080 image gives 256 * 1080 /
            // 1920 = 144; Max keeps a very wide image at least one row tall.
            int height = Mathf.Max(1, _iconWidth * image.height / image.width);
            var rt = new RenderTexture(_iconWidth, height, 0, RenderTextureFormat.ARGB32);
            Graphics.Blit(image, rt);
            return Api3.CreateTexture2DFromRenderTexture(rt);
        }

        /// <summary>
        /// The length from the file's movie header; MOV has the MP4 box layout, so both are read
        /// as MP4.
        /// </summary>
        private static int ReadVideoDurationFrames(string path)
        {
            // The "taglib/mp4" type makes TagLib use its MP4 reader whatever the extension.
            using (TagLib.File file = TagLib.File.Create(path, "taglib/mp4", TagLib.ReadStyle.Average))
            {
                // Seconds times the frame rate, rounded: 2.5 s at 60 fps gives 150 frames.
                return Mathf.RoundToInt((float)(file.Properties.Duration.TotalSeconds * TimeBase3.frameRate));
            }
        }
    }
}
