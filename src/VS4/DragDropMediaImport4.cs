/*
 * Imports image and video files into the media pool, either from files dropped on the window or
 * from a path list given to ImportMediaList. Paths are sorted by extension, then a coroutine
 * imports every image and after that every video one at a time, showing a blocking progress
 * message and waiting for each import's callback before the next. Each imported item is announced
 * on onImportMedia, and an optional finished callback runs once the whole batch is done.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UniversalDragDrop;
using VirtualStudio3.Composition3;
using VirtualStudio3.Media3;
using VirtualStudio3.Ui3.MainMenu;

namespace VS4
{
    public class DragDropMediaImport4 : MonoBehaviour
    {
        public static readonly UnityEvent onDragEnter = new();
        public static readonly UnityEvent onDragExit = new();
        public static readonly UnityEvent<MediaPoolItem3> onImportMedia = new();

        private static DragDropMediaImport4 _instance;

        public bool importImages = true;
        public bool importVideos = true;

        private UnityAction _onImportAllFinished;

        private void Awake()
        {
            _instance = this;
        }

        private void Update()
        {
        }

        void Start()
        {
            Debug.Log("DragDropMediaImport4-->Start()");
            // Forwards drag enter and exit to the static events, and routes drops into the same
            // OnDrop path that ImportMediaList uses.
            DragDrop.onDragEnter(onDragEnter.Invoke);
            DragDrop.onDragExit(onDragExit.Invoke);
            DragDrop.onDrop(OnDrop);
        }

        public static void ImportMediaList(string[] paths, UnityAction onImportAllFinished)
        {
            // The callback is kept on the instance until the import takes it, so each one fires
            // at most once.
            _instance._onImportAllFinished = onImportAllFinished;
            _instance.OnDrop(paths);
        }

        private void OnDrop(string[] paths)
        {
            List<string> foundImageFiles = new List<string>();
            List<string> foundVideoFiles = new List<string>();

            // Paths that do not exist, have another extension, or whose type is switched off by
            // importImages or importVideos are skipped without notice.
            foreach (var path in paths)
            {
                var mediaType = GetMediaType(path);
                if (mediaType == MediaType3.Image && importImages)
                    foundImageFiles.Add(path);
                else if (mediaType == MediaType3.Video && importVideos)
                    foundVideoFiles.Add(path);
            }

            // With nothing to import no coroutine starts, so the finished callback is fired and
            // cleared here instead.
            if (foundImageFiles.Count == 0 && foundVideoFiles.Count == 0)
            {
                _onImportAllFinished?.Invoke();
                _onImportAllFinished = null;
                return;
            }

            StartCoroutine(IeImportMediaFromPaths(foundImageFiles, foundVideoFiles));
        }

        private IEnumerator IeImportMediaFromPaths(List<string> imageFiles, List<string> videoFiles)
        {
            // Each import keeps the callback it was started with, so a later list or drop neither
            // replaces it nor fires it early.
            UnityAction onImportAllFinished = _onImportAllFinished;
            _onImportAllFinished = null;
            var totalFileCount = imageFiles.Count + videoFiles.Count;
            // Starts at 1 because it labels the file about to be imported; with three files the
            // message reads 1 of 3, 2 of 3, then 3 of 3.
            var importedFileCount = 1;

            foreach (var imageFile in imageFiles)
            {
                ShowDialog(MediaType3.Image, imageFile, importedFileCount, totalFileCount);
                yield return IeImportMedia(imageFile, MediaType3.Image);
                importedFileCount++;
                yield return null;
            }

            foreach (var videoFile in videoFiles)
            {
                ShowDialog(MediaType3.Video, videoFile, importedFileCount, totalFileCount);
                yield return IeImportMedia(videoFile, MediaType3.Video);
                importedFileCount++;
                yield return null;
            }

            yield return null;
            // Closed only after the last file, since ShowDialog opens the message again for each
            // file.
            UiBlockMessage3.Close();

            onImportAllFinished?.Invoke();
        }

        private void ShowDialog(MediaType3 type, string path, int importedFileCount, int totalFileCount)
        {
            var fileName = Path.GetFileName(path);
            UiBlockMessage3.Open("Importing " + type.ToString().ToLower() + " file: \n" + fileName + "\n" + $"({importedFileCount} of {totalFileCount})");
        }

        private IEnumerator IeImportMedia(string path, MediaType3 type)
        {
            // Polls once per frame and keeps waiting for as long as the media pool has not run the
            // callback.
            bool wait = true;
            MediaFileHandler3.ImportMediaFileAndAddToMediaPool(path, type,
                (item =>
                {
                    onImportMedia.Invoke(item);
                    wait = false;
                }));
            while (wait)
                yield return null;
        }

        private MediaType3 GetMediaType(string path)
        {
            if (!File.Exists(path)) return MediaType3.None;
            // Extension match ignores case, so .JPG counts as an image; any other extension gives
            // None.
            string extension = Path.GetExtension(path).ToLower();
            if (extension == ".png" || extension == ".jpeg" || extension == ".jpg") return MediaType3.Image;
            if (extension == ".mp4" || extension == ".mov") return MediaType3.Video;
            return MediaType3.None;
        }
    }
}
