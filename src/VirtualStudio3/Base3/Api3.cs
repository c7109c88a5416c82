/*
 * Static entry point that the UI calls to drive the editor. It opens file dialogs for saving,
 * loading and exporting, forwards playback and selection requests, and writes inspector edits into
 * the selected composition clips. A single scene instance registers itself in Awake so that static
 * members can reach its serialized render textures, blit material, video input and manual URL; any
 * call that touches those needs that instance to be alive. Most setters walk
 * ClipSelection3.selection, skip locked clips, change one field and then raise ApiEvents3
 * notifications so views and marker logic can react. Static fields hold shared session state: the
 * mode, the project name, the quick-save flag and the selected media pool item.
 */
namespace VirtualStudio3.Base3
{
    using System.Collections;
    using System.IO;
    using UnityEngine;
    using Crosstales.Common.Util;
    using Crosstales.FB;
    using VS4.VideoIn;
    using VirtualStudio3.Actor3;
    using VirtualStudio3.Composition3;
    using VirtualStudio3.Media3;
    using VirtualStudio3.MotionAi3;
    using VirtualStudio3.Project3;
    using VirtualStudio3.Studio3;
    using VirtualStudio3.Timing3;
    using VirtualStudio3.Ui3.Inspector;
    using VirtualStudio3.Ui3.MainMenu;
    using VirtualStudio3.Ui3.MediaPool;
    using VirtualStudio3.Ui3.Overlays;
    using VirtualStudio3.Ui3.Timeline;
#pragma warning disable 169

    /// <summary>
    /// Derives from MonoBehaviour so that assets assigned in the inspector can be reached from
    /// static code through _instance. Callers never need a reference to the component itself.
    /// </summary>
    public class Api3 : MonoBehaviour
    {

        /// <summary>
        /// Set in Awake and cleared in OnDestroy. Every static property or method that reads an
        /// inspector field dereferences it, so such a call throws NullReferenceException before
        /// Awake has run or after the object is destroyed.
        /// </summary>
        private static Api3 _instance;

        // -----------------------------------------------------------------
        #region Inspector variables

        [SerializeField]
        private string _userManualUrl = "https://usermanual.example/docs/index.html";

        [SerializeField]
        private bool _openNewProjectPanelOnStart;

        /// <summary>
        /// Read through outputRt. ExportImage blits it into a fixed-size temporary texture before
        /// encoding.
        /// </summary>
        [SerializeField]
        private RenderTexture _outputRt;

        [SerializeField]
        private RenderTexture _tmpIconRt;

        /// <summary>
        /// Passed as the material to Graphics.Blit when ExportImage copies outputRt. It is
        /// reachable only through the private noAlphaBlitMaterial accessor.
        /// </summary>
        [SerializeField]
        private Material _noAlphaBlitMaterial;

        /// <summary>
        /// Shared live input object. Set_ActorClip_Keyer_KeyType switches its useAi flag whenever
        /// an unlocked clip's key type is set.
        /// </summary>
        [SerializeField]
        private LiveVideoInput _videoInputActor;

        #endregion

        private static Material noAlphaBlitMaterial => _instance._noAlphaBlitMaterial;

        public static RenderTexture outputRt => _instance._outputRt;

        public static RenderTexture tmpIconRt => _instance._tmpIconRt;

        /// <summary>
        /// Shared mode switch that isLive and isTimeline read. Set_Clip_Active, Set_Clip_Locked and
        /// Set_Clip_Name only refresh timeline visuals and raise events when this is Timeline.
        /// </summary>
        public static ApplicationMode applicationMode = ApplicationMode.Timeline;

        /// <summary>
        /// Default file name offered by both project dialogs. After a save or load it is replaced
        /// by the chosen file's name without extension.
        /// </summary>
        public static string currentProjectName = "NewProject";

        /// <summary>
        /// Null when nothing in the media pool is selected. DeselectMediaItem and
        /// DeleteSelectedMediaPoolItem both test for null before using it.
        /// </summary>
        public static MediaPoolItem3 selectedMediaPoolItem;

        /// <summary>
        /// When false, QuickSave falls back to the Save As dialog. This class only reads the flag.
        /// </summary>
        public static bool canQuickSave = false;

        public static bool isLive => applicationMode == ApplicationMode.Live;

        public static bool isTimeline => applicationMode == ApplicationMode.Timeline;

        /// <summary>
        /// Given without a leading dot, as the extension filter and default extension for both
        /// project dialogs.
        /// </summary>
        public static string projectFileExtension = "vs1";

        /// <summary>
        /// Key passed to Helpers3's prefs helpers, so that project save and load dialogs reopen in
        /// the directory last used for a project.
        /// </summary>
        private const string _lastProjectPathKey = "lastProjectPath";

        /// <summary>
        /// LoadProject resets this before the dialog opens, and the load completion checks it. The
        /// missing-media warning appears only if the flag is true by then.
        /// </summary>
        public static bool hasMediaLoadErrors = false;

        /// <summary>
        /// A separate key from the project one, so image export remembers its own directory without
        /// affecting where project dialogs open.
        /// </summary>
        private const string _lastExportKey = "lastExport";

        /// <summary>
        /// Floor for the minimum clip length when trimming either edge. The effective minimum is
        /// this value or the clip's combined transition frames, whichever is larger.
        /// </summary>
        private static readonly int _clipMinDurationFrames = 10;



        /// <summary>
        /// Registers the scene instance for the static accessors. Until this runs, outputRt,
        /// tmpIconRt and any method that reads an inspector field cannot be used.
        /// </summary>
        private void Awake()
        {
            _instance = this;
        }

        /// <summary>
        /// Drops the reference so that static code no longer reaches the destroyed component
        /// through it.
        /// </summary>
        private void OnDestroy()
        {
            _instance = null;
        }

        // -----------------------------------------------------------------

        public static void AutoSave()
        {
            // Calls ProjectSystem3.QuickSave directly, without checking canQuickSave, and does not
            // prune media players as QuickSave does.
            ProjectSystem3.QuickSave();
        }

        /// <summary>
        /// Save As flow. The dialog starts in the last project directory with the current name and
        /// extension, and the actual save happens in OnSaveProjectComplete once a path is chosen.
        /// </summary>
        public static void SaveProject()
        {
            string initialPath = Helpers3.ReadDirectoryFromPrefs(_lastProjectPathKey);
            Singleton<FileBrowser>.Instance.SaveFileAsync(OnSaveProjectComplete, "Save Project", initialPath, currentProjectName, projectFileExtension);
        }

        public static void QuickSave()
        {
            // If no quick-save target is available, the user is sent through the Save As dialog
            // instead, so a save always ends up with a path.
            if(canQuickSave)
            {
                ProjectSystem3.QuickSave();
                // Called after each save here and in OnSaveProjectComplete, so media players that
                // no clip still needs are removed once the project is written.
                MediaPlayerHandler3.RemoveUnusedMediaPlayers();
            }
            else
            {
                SaveProject();
            }
        }

        private static void OnSaveProjectComplete(string path)
        {
            // A null or empty path, as returned when the dialog is dismissed, leaves the project,
            // the name and the stored directory unchanged.
            if(!string.IsNullOrEmpty(path))
            {
                Helpers3.SaveDirectoryToPrefs(_lastProjectPathKey, path);
                // The project name is the file name without its extension; for example, a chosen
                // path ending in Shows/Demo.vs1 gives Demo. The menu label is refreshed before the
                // file is written.
                currentProjectName = Path.GetFileNameWithoutExtension(path);
                UiMainMenu3.UpdateProjectName();
                ProjectSystem3.SaveProject(path);
                MediaPlayerHandler3.RemoveUnusedMediaPlayers();
            }
        }

        public static void LoadProject()
        {
            // Cleared before the dialog opens so that a warning left over from an earlier load
            // does not show for this one.
            hasMediaLoadErrors = false;

            string initialPath = Helpers3.ReadDirectoryFromPrefs(_lastProjectPathKey);

            // The open dialog reports its result through an event rather than a callback argument.
            // The handler is therefore attached here and detached as soon as it fires.
            Singleton<FileBrowser>.Instance.OnOpenFilesComplete += OnOpenProjectComplete;
            Singleton<FileBrowser>.Instance.OpenSingleFileAsync("Load Project", initialPath, currentProjectName, projectFileExtension);
        }

        private static void OnOpenProjectComplete(bool selected, string singlePath, string[] multiPaths)
        {
            // Detaching first means later open-file dialogs used elsewhere do not trigger a
            // project load through this handler.
            Singleton<FileBrowser>.Instance.OnOpenFilesComplete -= OnOpenProjectComplete;

            // Only a non-empty single path starts a load; a null or empty one ends the flow with
            // nothing changed.
            if(!string.IsNullOrEmpty(singlePath))
            {
                Helpers3.SaveDirectoryToPrefs(_lastProjectPathKey, singlePath);
                // The name, the menu label and the missing-media check run in the completion
                // delegate after ProjectSystem3 has finished loading. This lets hasMediaLoadErrors
                // reflect media problems found during this load.
                ProjectSystem3.LoadProject(singlePath, delegate
                {
                    currentProjectName = Path.GetFileNameWithoutExtension(singlePath);
                    UiMainMenu3.UpdateProjectName();
                    if(hasMediaLoadErrors)
                    {
                        UiDialog3.Open("Warning: Some media files are missing.\nYour project might not behave as expected.\n" +
                            "\nCaution: Ensure that the media files used in the project are not deleted or moved to maintain project integrity. Changes to file paths may result in loss.", "Dismiss");
                    }
                });
            }

        }


        /// <summary>
        /// The index points into currentProjectInfo.projectVersions, and an index outside that
        /// collection throws before anything loads. The version file is resolved inside
        /// versionsPath, and once loaded the playhead is sent to frame 0 one frame later.
        /// </summary>
        public static void LoadProjectVersion(int index)
        {
            string fileName = ProjectSystem3.currentProjectInfo.projectVersions[index].fileName;

            ProjectSystem3.LoadProjectVersion(Path.Combine(ProjectSystem3.currentProjectInfo.versionsPath, fileName), delegate
            {
                UpdateProjectNameDisplay();
                // Coroutines must run on a MonoBehaviour, so this needs the live scene instance.
                _instance.StartCoroutine(_instance.GotoStartDelayed());
            });
        }


        /// <summary>
        /// Uses the same version lookup as LoadProjectVersion but leaves the playhead alone and
        /// hands completion to the caller. onFinish is invoked directly, so it must not be null.
        /// </summary>
        public static void LoadProjectVersionLive(int index, UnityEngine.Events.UnityAction onFinish)
        {
            string fileName = ProjectSystem3.currentProjectInfo.projectVersions[index].fileName;
            ProjectSystem3.LoadProjectVersion(Path.Combine(ProjectSystem3.currentProjectInfo.versionsPath, fileName), delegate {
                UpdateProjectNameDisplay();
                onFinish();
            });
        }


        private IEnumerator GotoStartDelayed()
        {
            // wait for one frame until ui is updated
            yield return null;

            // Runs after the one-frame wait, so the refreshed timeline and the playhead agree on
            // frame 0 for the newly loaded version.
            SetCurrentFrame(0);
        }

        public static void UpdateProjectNameDisplay()
        {
            UiMainMenu3.UpdateProjectName();
        }

        /// <summary>
        /// Offers SavedImage.png in the last export directory. Rendering and writing happen in
        /// OnExportImageCallback only after a path is chosen.
        /// </summary>
        public static void ExportImage()
        {
            Debug.Log("ExportImage ...");

            string initialPath = Helpers3.ReadDirectoryFromPrefs(_lastExportKey);
            Singleton<FileBrowser>.Instance.SaveFileAsync(OnExportImageCallback, "Export Image", initialPath, "SavedImage", "png");
        }

        private static void OnExportImageCallback(string path)
        {
            // A null or empty path skips the render, the file write and the update of the stored
            // export directory.
            if(!string.IsNullOrEmpty(path))
            {
                Helpers3.SaveDirectoryToPrefs(_lastExportKey, path);
                // The copy is always 1920 by 1080 ARGB32 with no depth buffer, whatever size
                // outputRt has. Blit draws the source across the whole target, so a source of a
                // different size is resampled to fit.
                var tmpRt = new RenderTexture(1920, 1080, 0, RenderTextureFormat.ARGB32);
                // Both the source texture and the material come from the scene instance's
                // inspector fields, so this line needs that instance.
                Graphics.Blit(outputRt, tmpRt, noAlphaBlitMaterial);

                // EncodeToPNG works on a Texture2D with CPU-side pixel data, so the GPU copy is
                // read back into one first.
                Texture2D tmpTex = CreateTexture2DFromRenderTexture(tmpRt);
                byte[] bytes = tmpTex.EncodeToPNG();
                File.WriteAllBytes(path, bytes);
                // Textures created in code are not released by garbage collection alone, so both
                // temporaries are destroyed as soon as the PNG bytes have been written.
                Destroy(tmpTex);
                Destroy(tmpRt);
            }
        }

        /// <summary>
        /// Returns a new RGBA32 texture without mipmaps, the same size as the source. The caller
        /// owns it and must Destroy it, as OnExportImageCallback does.
        /// </summary>
        internal static Texture2D CreateTexture2DFromRenderTexture(RenderTexture renderTexture)
        {
            var texture = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.RGBA32, false);
            // ReadPixels reads from whichever RenderTexture is active, so the source has to
            // be made active first.
            RenderTexture.active = renderTexture;
            // Reads the full area starting at the bottom-left corner into the texture's origin, so
            // the texture holds the whole source at one-to-one scale.
            texture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
            // ReadPixels fills the CPU copy; Apply uploads it to the GPU so the texture can also
            // be drawn. EncodeToPNG reads the CPU data either way.
            texture.Apply();
            // Reset the active target so later rendering does not draw into or read from the
            // source texture.
            RenderTexture.active = null;
            return texture;
        }

        public static void ExportVideo()
        {
            UiExportVideo3.StartExport();
        }

        public static void ClearProject()
        {
            ProjectSystem3.ClearProject();
        }

        /// <summary>
        /// The frame is passed straight to TimeBase3 with no clamping here. GotoStartDelayed and
        /// the version loads use it to reset the playhead.
        /// </summary>
        public static void SetCurrentFrame(int frame)
        {
            TimeBase3.A_SetFrame(frame);
        }

        public static int GetFrameForPosition(Vector2 position)
        {
            return UiTimeline3.GetFrameForPosition(position);
        }

        public static void Play()
        {
            TimeBase3.A_Play();
        }

        public static void Stop()
        {
            TimeBase3.A_Stop();
        }

        /// <summary>
        /// Passes true to ClipSelection3.A_Deselect. DeleteSelectedClips calls this after removing
        /// clips so that the selection does not keep deleted ones.
        /// </summary>
        public static void Deselect()
        {
            ClipSelection3.A_Deselect(true);
        }

        /// <summary>
        /// Clears the item's own isSelected flag as well as the shared reference, then redraws the
        /// pool. With no selected item it does nothing and skips the redraw.
        /// </summary>
        public static void DeselectMediaItem()
        {
            if(selectedMediaPoolItem != null)
            {
                selectedMediaPoolItem.isSelected = false;
                selectedMediaPoolItem = null;
                UiMediaPool3.UpdateItems();
            }
        }

        // =================================================================
        // CLIP API

        public static void SelectedClips_DragMoveClip(int deltaFrames)
        {
            // Moves each unlocked selected clip by deltaFrames and clamps each one at frame 0
            // separately. For example, clips at frames 3 and 20 moved by -5 end up at 0 and 15, so
            // the gap between them shrinks from 17 to 15.
            foreach(CompositionClip3 clip in ClipSelection3.selection) // must be multi
            {
                if(!clip.clipParams.isLocked)
                {
                    int newFrame = clip.clipParams.startFrame + deltaFrames;
                    if(newFrame < 0)
                    {
                        newFrame = 0;
                    }
                    clip.clipParams.startFrame = newFrame;

                    // Placement is rechecked after every step. If the clip now counts as
                    // misplaced, both transition lengths fall back to the values the user entered,
                    // which the three drag methods handle the same way.
                    clip.isMisplaced = TransitionsSystem3.CheckIfClipIsMisplaced(clip);
                    if(clip.isMisplaced)
                    {
                        clip.clipParams.startTransitionFrames = clip.clipParams.userStartTransitionFrames;
                        clip.clipParams.endTransitionFrames = clip.clipParams.userEndTransitionFrames;
                    }

                    // visuals
                    UiTimeline3.timelineClips[clip.uid].ApplyChanges();

                    // Only markers raise OnMarkerChanged, once for each marker moved, so several
                    // selected markers produce several notifications per step.
                    if(clip.clipType == CompositionClipType3.Marker)
                    {
                        ApiEvents3.OnMarkerChanged();
                    }
                }
            }
            // Fires once per step even when the selection is empty or fully locked. No undo step
            // is recorded here; that waits for OnEndDragClips.
            ApiEvents3.OnDragClip();
        }


        public static void SelectedClips_DragMoveStart(int deltaFrames)
        {
            // Trims the start edge: the start moves by deltaFrames and the duration changes by the
            // opposite amount, so the clip's end frame stays where it was. Unlike whole-clip
            // moves, the new start is not clamped at 0.
            foreach(CompositionClip3 clip in ClipSelection3.selection) // must be multi
            {
                if(!clip.clipParams.isLocked)
                {
                    int newFrame = clip.clipParams.startFrame + deltaFrames;
                    int newDuration = clip.clipParams.duration - deltaFrames;
                    // The minimum length is the sum of both transitions, raised to
                    // _clipMinDurationFrames when that sum is 10 or less. For example, transitions
                    // of 8 and 6 keep a minimum of 14, while 3 and 4 give 10.
                    int minDuration = clip.clipParams.startTransitionFrames + clip.clipParams.endTransitionFrames;
                    if(minDuration <= _clipMinDurationFrames)
                    {
                        minDuration = _clipMinDurationFrames;
                    }

                    // The comparison is less-or-equal, so a trim must leave more than the minimum.
                    // With a minimum of 10, start 100 and duration 15, a delta of +5 would give 10
                    // and is rejected, leaving 100/15, while +4 gives 104/11. A rejected step
                    // leaves the clip unchanged rather than clamping it to the limit.
                    if(newDuration <= minDuration)
                    {
                        newFrame = clip.clipParams.startFrame;
                        newDuration = clip.clipParams.duration;
                    }

                    clip.clipParams.startFrame = newFrame;
                    clip.clipParams.duration = newDuration;

                    clip.isMisplaced = TransitionsSystem3.CheckIfClipIsMisplaced(clip);
                    if(clip.isMisplaced)
                    {
                        clip.clipParams.startTransitionFrames = clip.clipParams.userStartTransitionFrames;
                        clip.clipParams.endTransitionFrames = clip.clipParams.userEndTransitionFrames;
                    }

                    // visuals
                    UiTimeline3.timelineClips[clip.uid].ApplyChanges();

                    if(clip.clipType == CompositionClipType3.Marker)
                    {
                        ApiEvents3.OnMarkerChanged();
                    }
                }
            }
            ApiEvents3.OnDragClip();
        }

        public static void SelectedClips_DragMoveEnd(int deltaFrames)
        {
            // Trims the end edge: only the duration changes, by deltaFrames, under the same
            // minimum rule as the start trim. For example, duration 30 with transitions of 12 and
            // 12 (minimum 24) accepts -5, giving 25, but rejects -6, which would give 24.
            foreach(CompositionClip3 clip in ClipSelection3.selection) // must be multi
            {
                if(!clip.clipParams.isLocked)
                {
                    int newDuration = clip.clipParams.duration + deltaFrames;
                    int minDuration = clip.clipParams.startTransitionFrames + clip.clipParams.endTransitionFrames;
                    if(minDuration <= _clipMinDurationFrames)
                    {
                        minDuration = _clipMinDurationFrames;
                    }
                    if(newDuration <= minDuration)
                    {
                        newDuration = clip.clipParams.duration;
                    }
                    clip.clipParams.duration = newDuration;

                    clip.isMisplaced = TransitionsSystem3.CheckIfClipIsMisplaced(clip);
                    if(clip.isMisplaced)
                    {
                        clip.clipParams.startTransitionFrames = clip.clipParams.userStartTransitionFrames;
                        clip.clipParams.endTransitionFrames = clip.clipParams.userEndTransitionFrames;
                    }

                    // visuals
                    UiTimeline3.timelineClips[clip.uid].ApplyChanges();

                    if(clip.clipType == CompositionClipType3.Marker)
                    {
                        ApiEvents3.OnMarkerChanged();
                    }
                }
            }
            ApiEvents3.OnDragClip();
        }

        public static void OnEndDragClips()
        {
            // The drag methods change clips on every step without recording anything. Calling this
            // once when the drag ends makes the whole drag a single undo step.
            UndoHandler.RecordUndo();
        }

        public static void AddViewMarkerAtCurrentFrame()
        {
            // Creates a marker at the playhead and seeds its motion AI with variant 0, strength 0,
            // stress 0 and speed 0.15. It then selects the marker so the inspector edits it,
            // announces the new values and records one undo step for the creation.
            CompositionClip3 clip = CompositionSystem3.CreateClipAtCurrentFrame(CompositionClipType3.Marker);
            clip.motionAiParams.motionAi.variant = 0;
            clip.motionAiParams.motionAi.strength = 0;
            clip.motionAiParams.motionAi.stress = 0;
            clip.motionAiParams.motionAi.speed = 0.15f;

            ClipSelection3.Select(clip);
            ApiEvents3.OnClipValuesChanged(clip);
            ApiEvents3.OnMarkerChanged();
            UndoHandler.RecordUndo();
        }

        public static void AddEventMarkerAtCurrentFrame()
        {
            Debug.Log("<color=red>AddEventMarkerAtCurrentFrame(): NOT IMPLEMENTED YET</color>");
            UiDialog3.Open("This function is not implemented yet.", "Close");
        }

        /// <summary>
        /// Besides storing the centre of interest, each listed case overwrites size, direction and
        /// alignment with a preset, replacing any manual view settings. Direction is Straight in
        /// all seven cases. A value with no case keeps the earlier size, direction and alignment.
        /// </summary>
        public static void Set_MarkerClip_ViewSetting_CenterOfInterest(CenterOfInterest3 value)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.motionAiParams.viewSetting.centerOfInterest = value;

                    switch(value)
                    {
                        case CenterOfInterest3.Studio:
                        {
                            clip.motionAiParams.viewSetting.viewSize = ViewSize3.LargeView;
                            clip.motionAiParams.viewSetting.viewDirection = ViewDirection3.Straight;
                            clip.motionAiParams.viewSetting.viewAlignment = ViewAlignment3.Center;
                            break;
                        }

                        case CenterOfInterest3.Actor1:   // Medium Shot Left  Actor
                        {
                            clip.motionAiParams.viewSetting.viewSize = ViewSize3.MediumView;
                            clip.motionAiParams.viewSetting.viewDirection = ViewDirection3.Straight;
                            clip.motionAiParams.viewSetting.viewAlignment = ViewAlignment3.GoldenRatioLeft;
                            break;
                        }

                        case CenterOfInterest3.Actor2:   // Medium Shot Right Actor
                        {
                            clip.motionAiParams.viewSetting.viewSize = ViewSize3.MediumView;
                            clip.motionAiParams.viewSetting.viewDirection = ViewDirection3.Straight;
                            clip.motionAiParams.viewSetting.viewAlignment = ViewAlignment3.GoldenRatioRight;
                            break;
                        }

                        case CenterOfInterest3.Display:  // Close-Up
                        {
                            clip.motionAiParams.viewSetting.viewSize = ViewSize3.MediumCloseUp;
                            clip.motionAiParams.viewSetting.viewDirection = ViewDirection3.Straight;
                            clip.motionAiParams.viewSetting.viewAlignment = ViewAlignment3.Center;
                            break;
                        }

                        // Both single-actor display options share the same medium, centred
                        // framing; only the stored centre of interest tells them apart.
                        case CenterOfInterest3.DisplayActor1:
                        {
                            clip.motionAiParams.viewSetting.viewSize = ViewSize3.MediumView;
                            clip.motionAiParams.viewSetting.viewDirection = ViewDirection3.Straight;
                            clip.motionAiParams.viewSetting.viewAlignment = ViewAlignment3.Center;
                            break;
                        }

                        case CenterOfInterest3.DisplayActor2:
                        {
                            clip.motionAiParams.viewSetting.viewSize = ViewSize3.MediumView;
                            clip.motionAiParams.viewSetting.viewDirection = ViewDirection3.Straight;
                            clip.motionAiParams.viewSetting.viewAlignment = ViewAlignment3.Center;
                            break;
                        }
                        case CenterOfInterest3.DisplayActor12:   // Full Shot
                        {
                            clip.motionAiParams.viewSetting.viewSize = ViewSize3.FullView;
                            clip.motionAiParams.viewSetting.viewDirection = ViewDirection3.Straight;
                            clip.motionAiParams.viewSetting.viewAlignment = ViewAlignment3.Center;
                            break;
                        }

                    }

                    ApiEvents3.OnClipValuesChanged(clip);
                    ApiEvents3.OnMarkerChanged();
                }
            }
            // Raised once after the loop, even when every selected clip was locked and nothing
            // changed.
            ApiEvents3.OnMarkerCenterOfInterestChanged();
        }

        /// <summary>
        /// Changes only the size, leaving alignment and direction as they were, unlike the
        /// centre-of-interest presets. The marker setters below follow the same pattern: skip
        /// locked clips, write one field, then raise OnClipValuesChanged and OnMarkerChanged for
        /// each changed clip.
        /// </summary>
        public static void Set_MarkerClip_ViewSetting_ViewSize(ViewSize3 value)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.motionAiParams.viewSetting.viewSize = value;
                    ApiEvents3.OnClipValuesChanged(clip);
                    ApiEvents3.OnMarkerChanged();
                }
            }
        }

        /// <summary>
        /// Stores the alignment as given, so a value chosen here replaces the golden-ratio or
        /// centred preset set by the centre of interest.
        /// </summary>
        public static void Set_MarkerClip_ViewSetting_ViewAlignment(ViewAlignment3 value)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.motionAiParams.viewSetting.viewAlignment = value;
                    ApiEvents3.OnClipValuesChanged(clip);
                    ApiEvents3.OnMarkerChanged();
                }
            }
        }

        public static void Set_MarkerClip_ViewSetting_ViewDirection(ViewDirection3 value)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.motionAiParams.viewSetting.viewDirection = value;
                    ApiEvents3.OnClipValuesChanged(clip);
                    ApiEvents3.OnMarkerChanged();
                }
            }
        }

        /// <summary>
        /// View offsets are stored exactly as passed, with no clamping or range check here.
        /// </summary>
        public static void Set_MarkerClip_ViewOffset_Horizontal(float value)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.motionAiParams.viewOffset.horizontal = value;
                    ApiEvents3.OnClipValuesChanged(clip);
                    ApiEvents3.OnMarkerChanged();
                }
            }
        }

        public static void Set_MarkerClip_ViewOffset_Height(float value)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.motionAiParams.viewOffset.height = value;
                    ApiEvents3.OnClipValuesChanged(clip);
                    ApiEvents3.OnMarkerChanged();
                }
            }
        }

        /// <summary>
        /// Writes only the distance component of viewOffset; the other offset components keep their
        /// values.
        /// </summary>
        public static void Set_MarkerClip_ViewOffset_Distance(float value)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.motionAiParams.viewOffset.distance = value;
                    ApiEvents3.OnClipValuesChanged(clip);
                    ApiEvents3.OnMarkerChanged();
                }
            }
        }

        public static void Set_MarkerClip_ViewOffset_Direction(float value)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.motionAiParams.viewOffset.direction = value;
                    ApiEvents3.OnClipValuesChanged(clip);
                    ApiEvents3.OnMarkerChanged();
                }
            }
        }

        public static void Set_MarkerClip_ViewOffset_LineOfSight(float value)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.motionAiParams.viewOffset.lineOfSight = value;
                    ApiEvents3.OnClipValuesChanged(clip);
                    ApiEvents3.OnMarkerChanged();
                }
            }
        }

        /// <summary>
        /// Motion AI values are stored unclamped, so the range a slider sends is the range the clip
        /// receives.
        /// </summary>
        public static void Set_MarkerClip_MotionAi_Strength(float value)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.motionAiParams.motionAi.strength = value;
                    ApiEvents3.OnClipValuesChanged(clip);
                    ApiEvents3.OnMarkerChanged();
                }
            }
        }

        /// <summary>
        /// Overwrites the 0.15 starting speed that AddViewMarkerAtCurrentFrame gives new markers.
        /// </summary>
        public static void Set_MarkerClip_MotionAi_Speed(float value)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.motionAiParams.motionAi.speed = value;
                    ApiEvents3.OnClipValuesChanged(clip);
                    ApiEvents3.OnMarkerChanged();
                }
            }
        }

        public static void Set_MarkerClip_MotionAi_Stress(float value)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.motionAiParams.motionAi.stress = value;
                    ApiEvents3.OnClipValuesChanged(clip);
                    ApiEvents3.OnMarkerChanged();
                }
            }
        }

        /// <summary>
        /// Stored as an int without bounds checking; AddViewMarkerAtCurrentFrame starts markers at
        /// variant 0.
        /// </summary>
        public static void Set_MarkerClip_MotionAi_Variant(int value)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.motionAiParams.motionAi.variant = value;
                    ApiEvents3.OnClipValuesChanged(clip);
                    ApiEvents3.OnMarkerChanged();
                }
            }
        }

        /// <summary>
        /// Locked clips keep their state. In Timeline mode the change is shown on the timeline
        /// clip, and for actor, display and overlay clips that own a media player, that player's
        /// GameObject is switched on or off along with the clip.
        /// </summary>
        public static void Set_Clip_Active(bool value)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.clipParams.isActive = value;

                    if(applicationMode == ApplicationMode.Timeline)
                    {
                        UiTimeline3.timelineClips[clip.uid].ApplyChanges();
                        if(clip.clipType == CompositionClipType3.Marker)
                        {
                            ApiEvents3.OnMarkerChanged();
                        }
                        else if(clip.clipType is CompositionClipType3.Actor or CompositionClipType3.Display or CompositionClipType3.Overlay)
                        {
                            // The player is looked up by uid only when the clip reports having
                            // one, so clips without a player never reach the mediaPlayers lookup.
                            if(clip.hasMediaPlayer)
                            {
                                MediaPlayerHandler3.mediaPlayers[clip.uid].gameObject.SetActive(clip.clipParams.isActive);
                            }
                        }
                        ApiEvents3.OnClipValuesChanged(clip);
                        // Unlike the marker setters, this also raises OnCompositionChanged for
                        // each changed clip, since activity changes what the composition shows.
                        ApiEvents3.OnCompositionChanged();
                    }
                    else if(applicationMode == ApplicationMode.Live)
                    {
                        Debug.Log("<color=red> Live Mode: Set_Clip_Active </color>");
                    }
                }
            }
        }

        public static void Set_Clip_Locked(bool value)
        {
            // Applies to every selected clip, including ones that are already locked, because this
            // is the only setter that does not skip them and so the only way to unlock a clip.
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                clip.clipParams.isLocked = value;
                if(applicationMode == ApplicationMode.Timeline)
                {
                    UiTimeline3.timelineClips[clip.uid].ApplyChanges();
                    ApiEvents3.OnClipValuesChanged(clip);
                }
                else if(applicationMode == ApplicationMode.Live)
                {
                    Debug.Log("<color=red> Live Mode: Set_Clip_Locked </color>");
                }
            }
        }

        /// <summary>
        /// Locked clips keep their name. In Live mode the timeline is not refreshed, and a renamed
        /// marker also sends the new name to the camera at VS4.LiveCameraControl4.cameraIndex.
        /// </summary>
        public static void Set_Clip_Name(string value)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.clipParams.name = value;
                    if(applicationMode == ApplicationMode.Timeline)
                    {
                        UiTimeline3.timelineClips[clip.uid].ApplyChanges();
                        ApiEvents3.OnClipValuesChanged(clip);
                    }
                    else if(applicationMode == ApplicationMode.Live)
                    {
                        Debug.Log("<color=red> Live Mode: Set_Clip_Name </color>");
                        if(clip.clipType == CompositionClipType3.Marker)
                        {
                            VS4.CameraNameUpdater.UpdateCameraName(VS4.LiveCameraControl4.cameraIndex, value);
                        }
                    }
                }
            }
        }


        public static void Set_MotionClip_MotionSetting_Curve(int value)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    // The int is cast straight to MotionCurveType3, so a number outside the enum
                    // is stored as is. Unlike the other marker setters, this one also refreshes
                    // the timeline clip.
                    clip.motionAiParams.motionCurveType = (MotionCurveType3)value;
                    UiTimeline3.timelineClips[clip.uid].ApplyChanges();
                    ApiEvents3.OnClipValuesChanged(clip);
                    ApiEvents3.OnMarkerChanged();
                }
            }
        }

        public static void CreateClipFromMediaPoolItemAtFrame(CompositionClipType3 clipType, MediaPoolItem3 mediaPoolItem, int frame)
        {
            // The clip is created at the given frame from the pool item and then selected.
            // Creation and selection are recorded together as one undo step.
            CompositionClip3 clip = CompositionSystem3.CreateMediaClipAtFrame(clipType, frame, mediaPoolItem);
            ClipSelection3.Select(clip);
            UndoHandler.RecordUndo();
        }

        public static void DeleteSelectedMediaPoolItem()
        {
            // Returns without touching the media pool when nothing is selected there.
            if(selectedMediaPoolItem == null)
            {
                return;
            }

            MediaFileHandler3.RemoveItem(selectedMediaPoolItem, null);
        }

        public static void DeleteSelectedClips()
        {
            // Returns early on an empty selection, so no confirmation dialog is shown.
            if(ClipSelection3.selection.Count == 0)
            {
                return;
            }

            // Deletion runs only from the dialog's confirm delegate. Locked clips are kept, yet
            // the whole selection is cleared and the inspector closed afterwards, and the deletion
            // becomes a single undo step.
            UiDialog3.Open("Do you really want to delete the selected item(s)?", "Delete", delegate {
                foreach(CompositionClip3 clip in ClipSelection3.selection) // must be multi
                {
                    if(!clip.clipParams.isLocked)
                    {
                        CompositionSystem3.DeleteClip(clip);
                    }
                }
                Deselect();
                UiInspector3.OpenPanel(InspectorPanel.None, null);
                ApiEvents3.OnCompositionChanged();
                UndoHandler.RecordUndo();
            },
            delegate {
                // do nothing we have canceled
            });
        }

        public static void ClearAllTransitionCheckmarks()
        {
            // Searches the whole scene for UiTransitionClip objects on every call.
            // FindObjectsSortMode.None skips sorting, which is fine because every match is handled
            // the same way. Objects that are inactive are not found, so their checkmarks keep
            // their state.
            foreach(UiTransitionClip transition in Object.FindObjectsByType<UiTransitionClip>(FindObjectsSortMode.None))
            {
                transition._checkmark.SetActive(false);
            }
        }

        // ========================================================================
        #region API actor clip settings:

        public static void Set_ActorClip_VideoLayout(int value)
        {
            // The int is cast to ActorVideoLayout3, and split is then derived from it. Split is
            // true only for TwoUpperBody and TwoFullBody, so it always matches the stored layout.
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorParams.videoLayout = (ActorVideoLayout3)value;
                    clip.actorParams.split = clip.actorParams.videoLayout == ActorVideoLayout3.TwoUpperBody
                        || clip.actorParams.videoLayout == ActorVideoLayout3.TwoFullBody;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        /// <summary>
        /// actorIndex selects an entry in actorSettings and is not bounds-checked; an index outside
        /// that collection throws at the first unlocked clip. The actor setters raise only
        /// OnClipValuesChanged, not OnMarkerChanged.
        /// </summary>
        public static void Set_ActorClip_Base_Position(int actorIndex, ActorPosition3 actorPosition)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorParams.actorSettings[actorIndex].baseSettings.actorPosition = actorPosition;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        /// <summary>
        /// Body size and the fit values below are stored unclamped in the chosen actor's
        /// baseSettings.
        /// </summary>
        public static void Set_ActorClip_Base_BodySize(int actorIndex, float bodySize)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorParams.actorSettings[actorIndex].baseSettings.bodySize = bodySize;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        public static void Set_ActorClip_Base_FitScale(int actorIndex, float fitScale)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorParams.actorSettings[actorIndex].baseSettings.fitScale = fitScale;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        public static void Set_ActorClip_Base_FitHorizontal(int actorIndex, float fitHorizontal)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorParams.actorSettings[actorIndex].baseSettings.fitHorizontal = fitHorizontal;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        public static void Set_ActorClip_Base_FitVertical(int actorIndex, float fitVertical)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorParams.actorSettings[actorIndex].baseSettings.fitVertical = fitVertical;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        /// <summary>
        /// Keyer settings are kept per actor inside each clip, so two actors in one clip can use
        /// different background types.
        /// </summary>
        public static void Set_ActorClip_Keyer_BackgroundType(int actorIndex, ActorBackgroundType3 backgroundType)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorParams.actorSettings[actorIndex].keyerSettings.backgroundType = backgroundType;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        /// <summary>
        /// The shared video input's useAi flag follows the key type as well: true for Ai, false
        /// otherwise. Every clip receives the same value, so the result does not depend on order,
        /// but if all selected clips are locked the input is left unchanged.
        /// </summary>
        public static void Set_ActorClip_Keyer_KeyType(int actorIndex, ActorKeyType3 keyType)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorParams.actorSettings[actorIndex].keyerSettings.keyType = keyType;
                    ApiEvents3.OnClipValuesChanged(clip);
                    _instance._videoInputActor.useAi = keyType == ActorKeyType3.Ai;
                }
            }
        }

        public static void Set_ActorClip_Keyer_Hue(int actorIndex, float keyHue)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorParams.actorSettings[actorIndex].keyerSettings.keyHue = keyHue;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        public static void Set_ActorClip_Keyer_Background(int actorIndex, float background)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorParams.actorSettings[actorIndex].keyerSettings.background = background;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        public static void Set_ActorClip_Keyer_Foreground(int actorIndex, float foreground)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorParams.actorSettings[actorIndex].keyerSettings.foreground = foreground;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        public static void Set_ActorClip_Keyer_EdgeSoftness(int actorIndex, float edgeSoftness)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorParams.actorSettings[actorIndex].keyerSettings.edgeSoftness = edgeSoftness;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        public static void Set_ActorClip_Keyer_SpillSuppress(int actorIndex, float spillSuppress)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorParams.actorSettings[actorIndex].keyerSettings.spillSuppress = spillSuppress;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        /// <summary>
        /// Edge crop is applied through SetEdgeCrop rather than a direct field write, so
        /// keyerSettings decides how the EdgeCrop3 value is stored.
        /// </summary>
        public static void Set_ActorClip_Keyer_EdgeCrop(int actorIndex, EdgeCrop3 edgeCrop)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorParams.actorSettings[actorIndex].keyerSettings.SetEdgeCrop(edgeCrop);
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        /// <summary>
        /// Colour settings are stored unclamped in the chosen actor's colorSettings, one field per
        /// setter.
        /// </summary>
        public static void Set_ActorClip_Color_Brightness(int actorIndex, float brightness)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorParams.actorSettings[actorIndex].colorSettings.brightness = brightness;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        public static void Set_ActorClip_Color_Contrast(int actorIndex, float contrast)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorParams.actorSettings[actorIndex].colorSettings.contrast = contrast;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        public static void Set_ActorClip_Color_Saturation(int actorIndex, float saturation)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorParams.actorSettings[actorIndex].colorSettings.saturation = saturation;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }
        public static void Set_ActorClip_Color_Temperature(int actorIndex, float colorTemperature)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorParams.actorSettings[actorIndex].colorSettings.colorTemperature = colorTemperature;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        public static void Set_ActorClip_Color_Sharpen(int actorIndex, float sharpen)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorParams.actorSettings[actorIndex].colorSettings.sharpen = sharpen;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        /// <summary>
        /// Actor audio lives in actorAudioParams for the whole clip, so these setters take no actor
        /// index, unlike the video settings above.
        /// </summary>
        public static void Set_ActorClip_Audio_Volume(float volume)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorAudioParams.volume = volume;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        public static void Set_ActorClip_Audio_CompressorThreshold(float compressorThreshold)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorAudioParams.compressorThreshold = compressorThreshold;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        public static void Set_ActorClip_Audio_CompressorMakeUpGain(float compressorMakeUpGain)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorAudioParams.compressorMakeUpGain = compressorMakeUpGain;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        public static void Set_ActorClip_Audio_EqLow(float eqLow)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorAudioParams.eqLow = eqLow;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        public static void Set_ActorClip_Audio_EqMid(float eqMid)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorAudioParams.eqMid = eqMid;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        public static void Set_ActorClip_Audio_EqHigh(float eqHigh)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorAudioParams.eqHigh = eqHigh;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        /// <summary>
        /// Values arrive as floats and are rounded with Mathf.RoundToInt, which sends halves to the
        /// nearest even number: 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        public static void Set_ActorClip_Audio_DelayFrames(float syncDelayFramesFloat)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.actorAudioParams.syncDelayFrames = Mathf.RoundToInt(syncDelayFramesFloat);
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        #endregion


        #region API media clip stuff:

        /// <summary>
        /// Media clips keep their own mediaAudioParams, separate from actor audio, so this does not
        /// touch actorAudioParams.
        /// </summary>
        public static void Set_MediaClip_Audio_Volume(float volume)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.mediaAudioParams.volume = volume;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        /// <summary>
        /// Rounded the same way as the actor delay, so 1.5 and 2.5 both become 2.
        /// </summary>
        public static void Set_MediaClip_Audio_DelayFrames(float syncDelayFramesFloat)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.mediaAudioParams.syncDelayFrames = Mathf.RoundToInt(syncDelayFramesFloat);
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }


        #endregion


        /// <summary>
        /// Overlay values are stored as given, without clamping, and each change raises
        /// OnClipValuesChanged for that clip.
        /// </summary>
        public static void Set_OverlayClip_Opacity(float opacity)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.overlayParams.opacity = opacity;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        public static void Set_OverlayClip_RemoveBlack(float removeBlack)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.overlayParams.removeBlack = removeBlack;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        /// <summary>
        /// A plain on/off flag for the overlay key, stored per clip like the other overlay values.
        /// </summary>
        public static void Set_OverlayClip_KeyActive(bool keyActive)
        {
            foreach(CompositionClip3 clip in ClipSelection3.selection)
            {
                if(!clip.clipParams.isLocked)
                {
                    clip.overlayParams.keyActive = keyActive;
                    ApiEvents3.OnClipValuesChanged(clip);
                }
            }
        }

        public static void Help_Open_UserManual()
        {
            // The URL comes from an inspector field, so this needs the scene instance.
            Application.OpenURL(_instance._userManualUrl);
        }

        public static void Help_Open_QuickStart()
        {
            // Builds a file URL to the quick start page bundled under StreamingAssets and opens it
            // with the system handler.
            Application.OpenURL("file://" + Path.Combine(Application.streamingAssetsPath, "UserManual/quickstart.html"));
        }

        public static void Info_Open_About()
        {
            // Fixed rich-text message; the bold and size tags rely on the dialog's text component
            // supporting rich text.
            string aboutText = "<b><size=32>Virtual Studio 1</size></b>\n\nVersion 0.96b" + "\n\n©2023 by Example Media Works Ltd.";
            UiDialog3.Open(aboutText, "Close");
        }

        public static void SetCastShadows(bool isOn)
        {
            // Writes straight into the current project's settings and reapplies lighting at once.
            // No undo step is recorded and no ApiEvents3 event is raised.
            ProjectSystem3.currentProject.projectSettings.castShadows = isOn;
            LightingSystem3.Apply();
        }

        public static void SetShowLightRig(bool isOn)
        {
            // Works like SetCastShadows: it changes the project setting and then lets
            // LightingSystem3.Apply bring the scene in line with it.
            ProjectSystem3.currentProject.projectSettings.showLightRig = isOn;
            LightingSystem3.Apply();
        }
    }

#pragma warning restore 169
}
