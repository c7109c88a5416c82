using UnityEngine;
using VirtualStudio3.Composition3;

namespace VirtualStudio3.MotionAi3
{
    /// <summary>
    /// Builds start and end rig settings for a sequence part around a base setting, plus hand-held
    /// shake.
    /// </summary>
    public static class MotionAiVariations3
    {
        public static MotionRigSettingGroup3 ComputeRigGroup(MotionRigSetting3 rigSetting, MotionSequencePart3 part)
        {
            var group = new MotionRigSettingGroup3();
            group.Initialize(rigSetting);
            ApplyMotionVariationToRigs(group, part);
            return group;
        }

        private static void ApplyMotionVariationToRigs(MotionRigSettingGroup3 group, MotionSequencePart3 part)
        {
            var marker = part.markerStart;
            var offset = marker.motionAiParams.viewOffset;
            var viewSize = marker.motionAiParams.viewSetting.viewSize;
            var strength = marker.motionAiParams.motionAi.strength;
            var variant = marker.motionAiParams.motionAi.variant;

            // Per-axis amplitude ranges, each with its own extra seed so the axes vary
            // independently under one variant.
            float deltaBoomLength = ComputeDelta(0.05f, 1.5f, viewSize, variant, 0) * strength;
            float deltaBoomTurn = ComputeDelta(1f, 20f, viewSize, variant, 1) * strength;
            float deltaBoomTilt = ComputeDelta(0.1f, 10f, viewSize, variant, 2) * strength;
            float deltaDollyX = ComputeDelta(0.01f, 0.2f, viewSize, variant, 3) * strength;
            float deltaLift = ComputeDelta(0.01f, 1f, viewSize, variant, 4) * strength;


            float weightBoomLength = ComputeWeightBoomLength(marker, part);
            float weightBoomTurn = ComputeWeightBoomTurn(marker, part);
            float weightBoomTilt = ComputeWeightBoomTilt(marker, part);
            float weightDollyX = ComputeWeightDollyX(marker, part);
            float weightLift = ComputeWeightLift(marker, part);


            // With weights of 0.5, start moves by half the delta and end moves by the opposite
            // half, so start and end are one full delta apart.
            group.start.dollyX += deltaDollyX * weightDollyX;
            group.start.lift += deltaLift * weightLift;
            group.start.boomTurn += deltaBoomTurn * weightBoomTurn;
            group.start.boomTilt += deltaBoomTilt * weightBoomTilt;
            group.start.boomLength += deltaBoomLength * weightBoomLength;

            group.end.dollyX -= deltaDollyX * (1 - weightDollyX);
            group.end.lift -= deltaLift * (1 - weightLift);
            group.end.boomTurn -= deltaBoomTurn * (1 - weightBoomTurn);
            group.end.boomTilt -= deltaBoomTilt * (1 - weightBoomTilt);
            group.end.boomLength -= deltaBoomLength * (1 - weightBoomLength);


            // The view offset is added equally to start and end, shifting the whole motion without
            // changing its span.
            group.start.dollyX += offset.horizontal * 1f;
            group.start.lift += offset.height * 1f;
            group.start.boomTurn += offset.direction * 20f;
            group.start.boomTilt += offset.lineOfSight * 5f;
            group.start.boomLength += offset.distance * 1f;

            group.end.dollyX += offset.horizontal * 1f;
            group.end.lift += offset.height * 1f;
            group.end.boomTurn += offset.direction * 20f;
            group.end.boomTilt += offset.lineOfSight * 5f;
            group.end.boomLength += offset.distance * 1f;
        }

        public static MotionFrame3 ShakeMotionFrame(MotionFrame3 motionFrame, int frame, MotionSequencePart3 part)
        {
            // Normalised progress through the part, 0 at the first frame and 1 at startFrame +
            // durationFrames; a zero duration divides by zero.
            var t = 1f / part.durationFrames * (frame - part.startFrame);

            var motionAi = part.markerStart.motionAiParams.motionAi;


            // Different frequencies per axis avoid a repeating diagonal path; the added constants
            // bias the sine so the shake is not centred on zero.
            var sinX = Mathf.Sin(t * (motionAi.speed * 63)) + 0.234f;
            var sinY = Mathf.Sin(t * (motionAi.speed * 78)) + 0.567f;
            var sinZ = Mathf.Sin(t * (motionAi.speed * 34)) + 0.890f;
            var shakeVector = Vector3.zero;
            shakeVector.x = sinX * (motionAi.stress * 0.010f);
            shakeVector.y = sinY * (motionAi.stress * 0.010f);
            shakeVector.z = sinZ * (motionAi.stress * 0.010f);

            // Fades the shake in over the first 10% and out over the last 10%: at t = 0.05 the
            // amount is 0.5.
            var amount = Mathf.Min(t * 10f, (1f - t) * 10f);
            amount = Mathf.Clamp01(amount);
            shakeVector *= amount;

            var pos = motionFrame.cameraPosition;
            pos.x += shakeVector.x;
            pos.y += shakeVector.y;
            pos.z += shakeVector.z;
            motionFrame.cameraPosition = pos;
            return motionFrame;
        }


        #region weights

        /// <summary>
        /// Weight between 0 and 1, on how strongly this animation should be affected by the change of boom length of the camera rig
        /// </summary>
        private static float ComputeWeightBoomLength(CompositionClip3 marker, MotionSequencePart3 part)
        {
            return 0.5f;
        }

        /// <summary>
        /// Weight between 0 and 1, on how strongly this animation should be affected by the change of boom turn of the camera rig
        /// </summary>
        private static float ComputeWeightBoomTurn(CompositionClip3 marker, MotionSequencePart3 part)
        {
            return 0.5f;
        }

        /// <summary>
        /// Weight between 0 and 1, on how strongly this animation should be affected by the change of boom tilt of the camera rig
        /// </summary>
        private static float ComputeWeightBoomTilt(CompositionClip3 marker, MotionSequencePart3 part)
        {
            return 0.5f;
        }


        /// <summary>
        /// Weight between 0 and 1, on how strongly this animation should be affected by the change of boom dolly of the camera rig
        /// </summary>
        private static float ComputeWeightDollyX(CompositionClip3 marker, MotionSequencePart3 part)
        {
            return 0.5f;
        }

        /// <summary>
        /// Weight between 0 and 1, on how strongly this animation should be affected by the change of boom lift of the camera rig
        /// </summary>        
        private static float ComputeWeightLift(CompositionClip3 marker, MotionSequencePart3 part)
        {
            return 0.5f;
        }

        #endregion

        #region helpers

        /// <summary>
        /// Helper function to compute differences in camera transform between animations
        /// </summary>
        private static float ComputeDelta(float min, float max, ViewSize3 viewSize, int seed, int extraSeed)
        {
            float viewSizeCorrection =
                1 - ((int)viewSize) / 5f;
            return (max * viewSizeCorrection + min) * SeedRandom(seed + extraSeed);
        }

        /// <summary>
        /// Deterministic value between min and max derived from the seed
        /// </summary>
        private static float SeedRandom(int seed, float min = -1, float max = 1)
        {
            // A new Random per call with the same seed always returns the same value, so
            // variations repeat exactly between runs.
            return (float)new System.Random(seed).NextDouble() * (max - min) + min;
        }

        #endregion
    }
}
