/*
 * Builds start fades, end fades and crossfades for actor, display and overlay clips, and flags
 * clips whose overlaps with others match any of the misplacement tests. UpdateTransitions rebuilds
 * each type's list in the shared static dictionary from the active, non-misplaced clips sorted by
 * start frame. It also writes the resulting transition lengths back onto those clips.
 * CheckIfClipIsMisplaced compares one clip against every other clip of its type using those
 * written-back lengths, so its answers follow the last rebuild. All clip data is read from the
 * current project's clip dictionary.
 */
using VirtualStudio3.Dve3;
using System.Collections.Generic;
using System.Linq;

namespace VirtualStudio3.Composition3
{
    /// <summary>
    /// Abstract with only static members, so it cannot be instantiated and is used through the
    /// type. _clips re-reads currentProject on every access.
    /// </summary>
    public abstract class TransitionsSystem3
    {
        // variables

        // clips
        private static Dictionary<CompositionClipType3, List<CompositionClip3>> _clips { get { return Project3.ProjectSystem3.currentProject.clips; } }
        // transitions
        public static readonly Dictionary<CompositionClipType3, List<DveTransition3>> transitions = new Dictionary<CompositionClipType3, List<DveTransition3>>
        {
            { CompositionClipType3.Actor, new List<DveTransition3>() },
            { CompositionClipType3.Display, new List<DveTransition3>() },
            { CompositionClipType3.Overlay, new List<DveTransition3>() }
        };

        // transitions

        public static void UpdateTransitions()
        {
            // Each call clears and refills the existing lists in transitions rather than replacing
            // them, so references to those lists stay current. Passing false leaves misplaced
            // clips out. Motion and Marker clips get no transitions, as the dictionary has no
            // entry for them.
            UpdateTransitionsByType(CompositionClipType3.Actor, false);
            UpdateTransitionsByType(CompositionClipType3.Display, false);
            UpdateTransitionsByType(CompositionClipType3.Overlay, false);
        }

        /// <summary>
        /// Each clip yields either a crossfade with its next neighbour or an end transition, plus a
        /// start transition unless its previous neighbour overlaps it. With n clips and k
        /// overlapping neighbour pairs this gives k crossfades, n − k ends and n − k starts; three
        /// clips with one overlap give 5 transitions. An end transition reaches
        /// userEndTransitionFrames back from endFrame, and a start transition reaches
        /// userStartTransitionFrames forward, e.g. start 100 with 20 frames gives 100 to 120.
        /// </summary>
        private static void UpdateTransitionsByType(CompositionClipType3 clipType, bool includeMisplaced = true)
        {
            // reset
            List<DveTransition3> resultTransitions = transitions[clipType];
            resultTransitions.Clear();
            List<CompositionClip3> referenceClips = _clips[clipType];

            // get active not misplaced clips
            List<CompositionClip3> clipList = new List<CompositionClip3>();
            // Inactive clips are always dropped. The OrderBy after this loop is a stable sort, so
            // clips with equal start frames keep their project-list order, which decides which one
            // becomes the crossfade background.
            foreach (CompositionClip3 clip in referenceClips)
            {
                if (clip.clipParams.isActive)
                {
                    if (includeMisplaced)
                    {
                        clipList.Add(clip);
                    }
                    else if (!clip.isMisplaced)
                    {
                        clipList.Add(clip);
                    }
                }
            }

            // order by start frame
            clipList = clipList.OrderBy(o => o.clipParams.startFrame).ToList();

            // iterate
            for (int i = 0; i < clipList.Count; i++)
            {
                // set end transition or cross transition
                // if not at the end and current clip end frame is bigger than next clip start frame
                if (i < clipList.Count - 1 && clipList[i].clipParams.endFrame > clipList[i + 1].clipParams.startFrame)
                {
                    // create transition
                    // Only neighbouring clips in start order are paired. A crossfade spans from
                    // the next clip's start to this clip's end, so an end of 250 and a next start
                    // of 200 give frames 200 to 249 and a length of 50. This overwrites both
                    // clips' transition lengths instead of using the user-set ones.
                    DveTransition3 newTransition = new DveTransition3
                    {
                        type = DveTransitionType3.Cross,
                        startFrame = clipList[i + 1].clipParams.startFrame,
                        endFrame = clipList[i].clipParams.endFrame,
                        backgroundClip = clipList[i],
                        foregroundClip = clipList[i + 1],

                        effect = clipList[i + 1].mediaParams.startTransition.effect,
                        softness = clipList[i + 1].mediaParams.startTransition.softness,
                        invert = clipList[i + 1].mediaParams.startTransition.invert,
                        flipH = clipList[i + 1].mediaParams.startTransition.flipH,
                        flipV = clipList[i + 1].mediaParams.startTransition.flipV,
                    };

                    // add to list
                    resultTransitions.Add(newTransition);

                    // set clip params
                    clipList[i].clipParams.endTransitionFrames = newTransition.endFrame - newTransition.startFrame;
                    // The start-transition branch below is skipped for the next clip because it
                    // overlaps this one. Its start length therefore keeps this overlap value.
                    clipList[i + 1].clipParams.startTransitionFrames = newTransition.endFrame - newTransition.startFrame;
                }
                else
                {
                    // create transition
                    DveTransition3 newTransition = new DveTransition3
                    {
                        type = DveTransitionType3.End,
                        startFrame = clipList[i].clipParams.endFrame - clipList[i].clipParams.userEndTransitionFrames,
                        endFrame = clipList[i].clipParams.endFrame,
                        backgroundClip = clipList[i],
                        foregroundClip = null,

                        effect = clipList[i].mediaParams.endTransition.effect,
                        softness = clipList[i].mediaParams.endTransition.softness,
                        invert = clipList[i].mediaParams.endTransition.invert,
                        flipH = clipList[i].mediaParams.endTransition.flipH,
                        flipV = clipList[i].mediaParams.endTransition.flipV,
                    };

                    // add to list
                    resultTransitions.Add(newTransition);

                    // set clip params
                    clipList[i].clipParams.endTransitionFrames = newTransition.endFrame - newTransition.startFrame;
                }

                // set start transition
                // if first clip or previous clip end frame is not bigger than current clip start frame
                if (i == 0 || (i > 0 && clipList[i - 1].clipParams.endFrame <= clipList[i].clipParams.startFrame))
                {
                    // create transition
                    DveTransition3 newTransition = new DveTransition3
                    {
                        type = DveTransitionType3.Start,
                        startFrame = clipList[i].clipParams.startFrame,
                        endFrame = clipList[i].clipParams.startFrame + clipList[i].clipParams.userStartTransitionFrames,
                        backgroundClip = null,
                        foregroundClip = clipList[i],

                        effect = clipList[i].mediaParams.startTransition.effect,
                        softness = clipList[i].mediaParams.startTransition.softness,
                        invert = clipList[i].mediaParams.startTransition.invert,
                        flipH = clipList[i].mediaParams.startTransition.flipH,
                        flipV = clipList[i].mediaParams.startTransition.flipV,
                    };

                    // add to list
                    resultTransitions.Add(newTransition);

                    // set clip params
                    clipList[i].clipParams.startTransitionFrames = newTransition.endFrame - newTransition.startFrame;
                }
            }
        }

        // misplaced clips

        public static bool CheckIfClipIsMisplaced(CompositionClip3 clip)
        {
            // get clips with type
            List<CompositionClip3> clips = _clips[clip.clipType];

            // check if this clip is enclosing other clip completely
            if (ThisClipEnclosesOtherClipCompletely(clip, clips))
            {
                // Enclosure in either direction is tested first and always counts as misplaced.
                // Comparisons run against the whole type list, inactive clips included, with the
                // clip itself skipped by reference.
                return true;
            }

            // check if another clip is enclosing this clip completely
            if (OtherClipEnclosesThisClipCompletely(clip, clips))
            {
                return true;
            }

            // check if clip doesn't touch any other clip
            if (ClipTouchesNoOtherClip(clip, clips))
            {
                // The function returns false here when no other clip straddles this clip's start
                // or end, before any transition test runs. The later tests are reached only when
                // some clip partially overlaps this one.
                return false;
            }

            // check if this clip start touches another clip start transition
            if (ThisClipStartTouchesOtherClipsStartTransition(clip, clips))
            {
                // From here the tests use startTransitionFrames and endTransitionFrames as last
                // written by UpdateTransitionsByType, and the first test that hits decides the
                // result.
                return true;
            }

            // check if this clip end transition touches another clips end
            if (ThisClipsEndTransitionTouchesOtherClipsEnd(clip, clips))
            {
                return true;
            }

            // check if another clip start touches this clips start transition
            if (OtherClipStartTouchesThisClipStartTransition(clip, clips))
            {
                return true;
            }

            // check if this clip touches another end transition
            if (ThisClipsEndTouchesOtherClipsEndTransition(clip, clips))
            {
                return true;
            }

            // check if this clip touches two overlapping clips
            if (ThisClipTouchesTwoOverlappingClips(clip, clips))
            {
                return true;
            }

            // Example: start frames 0 and 200, end frames 250 and 400, start transitions of 20
            // frames and end transitions of 50 and 20 frames. Each clip overlaps the other
            // partially, but no transition window reaches the other clip, so both get false.
            return false;
        }

        private static bool ThisClipEnclosesOtherClipCompletely(CompositionClip3 thisClip, List<CompositionClip3> clips)
        {
            foreach (CompositionClip3 clip in clips)
            {
                // Bounds are inclusive, so a clip sharing this clip's start or end still counts as
                // enclosed. For example, 100–300 encloses 100–200, and two clips with identical
                // frames each enclose the other.
                if (clip != thisClip && clip.clipParams.startFrame >= thisClip.clipParams.startFrame && clip.clipParams.endFrame <= thisClip.clipParams.endFrame)
                {
                    return true;
                }
            }

            return false;
        }

        private static bool OtherClipEnclosesThisClipCompletely(CompositionClip3 thisClip, List<CompositionClip3> clips)
        {
            foreach (CompositionClip3 clip in clips)
            {
                if (clip != thisClip && clip.clipParams.startFrame <= thisClip.clipParams.startFrame && clip.clipParams.endFrame >= thisClip.clipParams.endFrame)
                {
                    return true;
                }
            }

            return false;
        }

        private static bool ClipTouchesNoOtherClip(CompositionClip3 thisClip, List<CompositionClip3> clips)
        {
            foreach (CompositionClip3 clip in clips)
            {
                if (clip != thisClip)
                {
                    // Straddling needs a strictly earlier start and a strictly later end. Clips
                    // that only meet, like 50–100 against 100–200, do not touch.
                    if (clip.clipParams.startFrame < thisClip.clipParams.startFrame && clip.clipParams.endFrame > thisClip.clipParams.startFrame)
                    {
                        return false;
                    }
                    // A clip lying wholly inside this one fails both tests, but the enclosure
                    // checks have already caught that case.
                    if (clip.clipParams.startFrame < thisClip.clipParams.endFrame && clip.clipParams.endFrame > thisClip.clipParams.endFrame)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private static bool ThisClipTouchesTwoOverlappingClips(CompositionClip3 thisClip, List<CompositionClip3> clips)
        {
            // Each field keeps the last clip in list order that straddles this clip's start or its
            // end respectively, so later candidates overwrite earlier ones.
            CompositionClip3 touchedClip1 = null;
            CompositionClip3 touchedClip2 = null;
            foreach (CompositionClip3 clip in clips)
            {
                if (clip != thisClip)
                {
                    if (clip.clipParams.startFrame < thisClip.clipParams.startFrame && clip.clipParams.endFrame > thisClip.clipParams.startFrame)
                    {
                        touchedClip1 = clip;
                    }
                    if (clip.clipParams.startFrame < thisClip.clipParams.endFrame && clip.clipParams.endFrame > thisClip.clipParams.endFrame)
                    {
                        touchedClip2 = clip;
                    }
                }
            }

            // Example: this clip is 100–200, one clip is 50–180 and another is 150–250. The two
            // straddling clips overlap, since 180 > 150, so the result is true. With either side
            // empty the result is false.
            if (touchedClip1 != null && touchedClip2 != null && touchedClip1.clipParams.endFrame > touchedClip2.clipParams.startFrame)
            {
                return true;
            }

            return false;
        }

        private static bool ThisClipsEndTouchesOtherClipsEndTransition(CompositionClip3 thisClip, List<CompositionClip3> clips)
        {
            foreach (CompositionClip3 clip in clips)
            {
                // The window is inclusive: with the other clip ending at 300 and a 40-frame end
                // transition, this clip's ends from 260 to 300 match.
                if (clip != thisClip && thisClip.clipParams.endFrame >= (clip.clipParams.endFrame - clip.clipParams.endTransitionFrames)
                    && thisClip.clipParams.endFrame <= clip.clipParams.endFrame)
                {
                    return true;
                }
            }

            return false;
        }

        private static bool OtherClipStartTouchesThisClipStartTransition(CompositionClip3 thisClip, List<CompositionClip3> clips)
        {
            foreach (CompositionClip3 clip in clips)
            {
                // With this clip starting at 100 and 20 start-transition frames, another clip
                // starting anywhere from 100 to 120 matches, including an equal start.
                if (clip != thisClip && clip.clipParams.startFrame >= thisClip.clipParams.startFrame
                    && clip.clipParams.startFrame <= (thisClip.clipParams.startFrame + thisClip.clipParams.startTransitionFrames))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool ThisClipsEndTransitionTouchesOtherClipsEnd(CompositionClip3 thisClip, List<CompositionClip3> clips)
        {
            foreach (CompositionClip3 clip in clips)
            {
                if (clip != thisClip)
                {
                    // With this clip ending at 400 and 30 end-transition frames, any other clip
                    // ending from 370 to 400 matches, including one ending exactly when this one
                    // does.
                    int thisClipsEndTransitionStart = thisClip.clipParams.endFrame - thisClip.clipParams.endTransitionFrames;
                    if (clip.clipParams.endFrame >= thisClipsEndTransitionStart
                        && clip.clipParams.endFrame <= thisClip.clipParams.endFrame)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private static bool ThisClipStartTouchesOtherClipsStartTransition(CompositionClip3 thisClip, List<CompositionClip3> clips)
        {
            foreach (CompositionClip3 clip in clips)
            {
                // The other clip must start strictly earlier; equal starts are caught by
                // OtherClipStartTouchesThisClipStartTransition instead. With the other clip at 100
                // and 20 frames, this clip's starts from 101 to 120 match.
                if (clip != thisClip && thisClip.clipParams.startFrame <= (clip.clipParams.startFrame + clip.clipParams.startTransitionFrames)
                    && thisClip.clipParams.startFrame > clip.clipParams.startFrame)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
