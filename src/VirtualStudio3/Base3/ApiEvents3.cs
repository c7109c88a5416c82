/*
 * Acts as a static event hub for the editor. The Do_ methods optionally log and then raise
 * UnityEvents that other components subscribe to. The On_ methods turn application happenings
 * (frame changes, selection, loading, dragging, key presses) into fixed sequences of Do_ calls and
 * calls into Api3 and the subsystems. Events that carry an int pass either TimeBase3.currentFrame,
 * read at the moment the event is raised, or the frame the caller handed in. All fields are
 * static, so listeners from any scene share the same events and stay attached until they are
 * removed. Do_UpdateDve does nothing until ProjectSystem3.loadFinished is set, and this also
 * silences it inside the composite handlers.
 */
using UnityEngine;
using VirtualStudio3.Composition3;
using VirtualStudio3.Debugging;
using VirtualStudio3.MotionAi3;
using VirtualStudio3.Project3;
using VirtualStudio3.Timing3;
using VirtualStudio3.Ui3.Timeline;
using UnityEngine.Events;
using VirtualStudio3.Audio3;
using VirtualStudio3.Media3;
using VirtualStudio3.Overlays3;
using VirtualStudio3.Ui3.Overlays;
using VS4;

namespace VirtualStudio3.Base3
{
    /// <summary>
    /// Holds only static members, and being abstract keeps it from being instantiated.
    /// </summary>
    public abstract class ApiEvents3
    {
        /// <summary>
        /// The readonly fields are never replaced, so a listener added once stays registered for
        /// the whole run unless it removes itself.
        /// </summary>
        public static readonly UnityEvent doRedrawTimeline = new UnityEvent();
        public static readonly UnityEvent doUpdateMotionSequence = new UnityEvent();
        public static readonly UnityEvent doUpdateTransitions = new UnityEvent();
        /// <summary>
        /// Receives the current frame, and doUpdateDveNoInfo is raised straight after it for
        /// listeners that need no argument.
        /// </summary>
        public static readonly UnityEvent<int> doUpdateDve = new UnityEvent<int>();
        public static readonly UnityEvent doUpdateDveNoInfo = new UnityEvent();
        public static readonly UnityEvent<int> doUpdateClips = new UnityEvent<int>();
        public static readonly UnityEvent doUpdateInspector = new UnityEvent();
        public static readonly UnityEvent doUpdateMediaPool = new UnityEvent();

        public static readonly UnityEvent onProjectLoaded = new UnityEvent();
        public static readonly UnityEvent doUpdateActors = new UnityEvent();

        /// <summary>
        /// Follows the same paired pattern as the DVE events: the int version carries the new frame
        /// and the NoInfo version follows it.
        /// </summary>
        public static readonly UnityEvent<int> onFrameChanged = new UnityEvent<int>();
        public static readonly UnityEvent onFrameChangedNoInfo = new UnityEvent();
        public static readonly UnityEvent<int> onPreparePlay = new UnityEvent<int>();
        public static readonly UnityEvent<int> onBeginPlay = new UnityEvent<int>();
        public static readonly UnityEvent<int> onStop = new UnityEvent<int>();
        public static readonly UnityEvent<int> onDurationChanged = new UnityEvent<int>();
        public static readonly UnityEvent onMarkerCenterOfInterestChanged = new UnityEvent();

        public static readonly UnityEvent onDragClip = new UnityEvent();
        public static readonly UnityEvent onTimelineZoom = new UnityEvent();
        public static readonly UnityEvent onTemplatesChanged = new UnityEvent();

        public static void Do_RedrawTimeline()
        {
            // The debug flag only controls logging; the event is raised either way.
            if (DebugSystem3.debugEvents)
            {
                Debug.Log("<color=green><size=16>Do_RedrawTimeline</size></color>");
            }

            doRedrawTimeline.Invoke();
        }

        private static void Do_UpdateMotionSequence()
        {
            if (DebugSystem3.debugEvents)
            {
                Debug.Log("<color=green><size=16>Do_UpdateMotionSequence</size></color>");
            }

            doUpdateMotionSequence.Invoke();
        }

        public static void Do_UpdateTransitions()
        {
            if (DebugSystem3.debugEvents)
            {
                Debug.Log("<color=green><size=16>Do_UpdateTransitions</size></color>");
            }

            // Transitions are recalculated before listeners are told, so handlers of
            // doUpdateTransitions read the updated state.
            TransitionsSystem3.UpdateTransitions();
           
            doUpdateTransitions.Invoke();
        }

        public static void Do_UpdateDve()
        {
            if (DebugSystem3.debugEvents)
            {
                Debug.Log("<color=green><size=16>Do_UpdateDve</size></color>");
            }

            // Until a project has finished loading, both DVE events are skipped, although the
            // debug log above is still written.
            if (!ProjectSystem3.loadFinished)
            {
                return;
            }

            doUpdateDve.Invoke(TimeBase3.currentFrame);
            doUpdateDveNoInfo.Invoke();
        }

        public static void Do_UpdateClips()
        {
            if (DebugSystem3.debugEvents)
            {
                Debug.Log("<color=green><size=16>Do_UpdateClips</size></color>");
            }

            doUpdateClips.Invoke(TimeBase3.currentFrame);
        }

        private static void Do_UpdateInspector()
        {
            if (DebugSystem3.debugEvents)
            {
                Debug.Log("<color=green><size=16>Do_UpdateInspector</size></color>");
            }

            doUpdateInspector.Invoke();
        }

        public static void Do_UpdateMediaPool()
        {
            if (DebugSystem3.debugEvents)
            {
                Debug.Log("<color=green><size=16>Do_UpdateMediaPool</size></color>");
            }

            doUpdateMediaPool.Invoke();
        }

        public static void Do_ClearProject()
        {
            if (DebugSystem3.debugEvents)
            {
                Debug.Log("<color=green><size=16>Do_ClearProject</size></color>");
            }

            // Selection is cleared first, so the inspector refresh two steps later shows nothing
            // selected. The media pool, motion sequence, transitions and DVE are refreshed after
            // their sources are emptied, and the playhead goes back to frame 0 before the default
            // name is set.
            Api3.Deselect();
            UndoHandler.Clear();
            Do_UpdateInspector();
            UiTimeline3.ClearAll();
            MediaPlayerTmp3.CloseMedia();
            OverlaySystem3.Clear();
            AudioSystem3.ClearSoundtrack();
            Do_UpdateMediaPool();
            Do_UpdateMotionSequence();
            Do_UpdateTransitions();
            Do_UpdateDve();
            MediaPlayerHandler3.Clear();
            Api3.SetCurrentFrame(0);
            Api3.currentProjectName = "NewProject";
        }

        public static void Do_ChangeProjectDuration()
        {
            if (DebugSystem3.debugEvents)
            {
                Debug.Log("<color=green><size=16>Do_ChangeProjectDuration</size></color>");
            }

            // Listeners receive the new duration in frames before the playhead is reset to 0 and
            // the timeline is redrawn.
            onDurationChanged.Invoke(ProjectSystem3.currentProject.projectSettings.projectDurationFrames);
            Api3.SetCurrentFrame(0);

            Do_RedrawTimeline();
            Do_UpdateTransitions();
            Do_UpdateMotionSequence();
        }

        public static void OnFrameChanged()
        {
            // Clips are updated before the DVE, and both before the general frame listeners, so
            // those listeners see clip state for the new frame.
            Do_UpdateClips();
            Do_UpdateDve();
            
            onFrameChanged.Invoke(TimeBase3.currentFrame);
            onFrameChangedNoInfo.Invoke();
        }

        public static void OnMarkerChanged()
        {
            // In Live mode a marker change only reapplies the motion camera to the selected clip
            // for the view being edited, and the motion sequence is not rebuilt.
            if (Api3.applicationMode == ApplicationMode.Live) 
            {
                MotionAiSystem3.ApplyMotionCameraToSelectedMarker(ClipSelection3.selectedClip, LiveSystem4.editedViewIndex);
                return;
            }

            Do_UpdateMotionSequence();
        }

        public static void OnCompositionChanged()
        {
            if (DebugSystem3.debugEvents)
            {
                Debug.Log("<color=red><size=16>OnCompositionChanged</size></color>");
            }
            
            Do_RedrawTimeline();
            Do_UpdateTransitions();
            Do_UpdateMotionSequence();
        }

        public static void OnClipValuesChanged(CompositionClip3 clip)
        {
            Debug.Log("<color=red><size=16>OnClipValuesChanged</size></color>");

            // Refreshes clip and DVE state at the current frame, then lets actors update.
            Do_UpdateClips();
            Do_UpdateDve();
            
            doUpdateActors.Invoke();
        }

        public static void OnProjectLoaded()
        {
            if (DebugSystem3.debugEvents)
            {
                Debug.Log("<color=red><size=16>OnProjectLoaded</size></color>");
            }

            Do_RedrawTimeline();
            Do_UpdateTransitions();
            Do_UpdateMotionSequence();

            // onProjectLoaded is raised last, so its listeners find the timeline, transitions and
            // motion sequence already rebuilt.
            onProjectLoaded.Invoke();
        }

        private static void OnMarkerSelect(CompositionClip3 clip)
        {
            // Selecting a marker moves the playhead to the marker's start frame.
            Api3.SetCurrentFrame(clip.clipParams.startFrame);
        }

        public static void OnMarkerCenterOfInterestChanged()
        {
            onMarkerCenterOfInterestChanged.Invoke();
        }

        public static void OnTransitionSelect()
        {
            Api3.ClearAllTransitionCheckmarks();
        }

        public static void OnSelectionChanged()
        {
            // Any selection change deselects the media item and stops playback before the new
            // selection is examined.
            Api3.DeselectMediaItem();
            Api3.Stop();

            if (ClipSelection3.selection.Count > 0)
            {
                // Only the last entry in the selection list ([^1]) decides whether the playhead
                // moves; other markers in a multi-selection are ignored.
                if (ClipSelection3.selection[^1].clipType == CompositionClipType3.Marker)
                {
                    OnMarkerSelect(ClipSelection3.selection[^1]);
                }
            }

            Api3.ClearAllTransitionCheckmarks();
            Do_UpdateInspector();
        }

        public static void OnDeselect()
        {
            if (DebugSystem3.debugEvents)
            {
                Debug.Log("<color=red><size=16>OnDeselect</size></color>");
            }
            
            Api3.ClearAllTransitionCheckmarks();
            Do_RedrawTimeline();
        }

        public static void OnDragClip()
        {
            // Transitions are recomputed first, then clips and DVE refresh at the current frame,
            // and drag listeners run last.
            Do_UpdateTransitions();
            Do_UpdateClips();
            Do_UpdateDve();
            
            onDragClip.Invoke();
        }

        public static void OnPreparePlay(int currentFrame)
        {
            onPreparePlay.Invoke(currentFrame);
        }

        public static void OnBeginPlay(int currentFrame)
        {
            onBeginPlay.Invoke(currentFrame);
        }

        public static void OnStop(int currentFrame)
        {
            onStop.Invoke(currentFrame);
        }

        /// <summary>
        /// Escape clears the clip and media selections, stops timeline playback, pauses the media
        /// player and closes the maximized view.
        /// </summary>
        public static void OnKey_Escape()
        {
            Api3.Deselect();
            Api3.DeselectMediaItem();
            Api3.Stop();
            MediaPlayerTmp3.Pause();
            UiMaximizeView3.Close();
        }

        public static void OnKey_Space()
        {
            // Space toggles between play and stop based on TimeBase3.isPlaying.
            if (TimeBase3.isPlaying){Api3.Stop();}
            else{Api3.Play();}
        }

        public static void OnKey_Backspace()
        {
            // Backspace acts on both selections: the selected media pool item and any selected
            // clips.
            Api3.DeleteSelectedMediaPoolItem();
            Api3.DeleteSelectedClips();
        }

        public static void OnUndoOrRedo()
        {
            // After an undo or redo, only the inspector is refreshed here.
            Do_UpdateInspector();
        }
    }
}
