// Stand-in for spine-unity's Spine.Unity.SkeletonDataAsset (library not available here): holds the skeleton JSON text,
// atlases, scale and mix settings, and builds the SkeletonData and AnimationStateData from them.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        public AtlasAsset[] atlasAssets = new AtlasAsset[0];
        public float scale = 0.01f;
        public string skeletonJsonText;
        public string[] fromAnimation = new string[0];
        public string[] toAnimation = new string[0];
        public float[] duration = new float[0];
        public float defaultMix;

        [NonSerialized] private SkeletonData skeletonData;
        [NonSerialized] private string readJsonText;
        [NonSerialized] private float readScale;

        // Read again whenever the JSON text or the scale has changed since the last read; null when there is no JSON text.
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (string.IsNullOrEmpty(skeletonJsonText))
            {
                if (!quiet) Debug.LogError("Skeleton JSON text is not set for SkeletonData asset: " + name);
                skeletonData = null;
                return null;
            }
            if (skeletonData == null || !ReferenceEquals(readJsonText, skeletonJsonText) || readScale != scale)
            {
                var json = new SkeletonJson { Scale = scale };
                skeletonData = json.ReadSkeletonData(skeletonJsonText);
                skeletonData.Name = name;
                readJsonText = skeletonJsonText;
                readScale = scale;
            }
            return skeletonData;
        }

        public AnimationStateData GetAnimationStateData()
        {
            SkeletonData data = GetSkeletonData(false) ?? new SkeletonData();
            var stateData = new AnimationStateData(data);
            stateData.DefaultMix = defaultMix;
            int count = Math.Min(fromAnimation.Length, Math.Min(toAnimation.Length, duration.Length));
            for (int i = 0; i < count; i++)
            {
                if (string.IsNullOrEmpty(fromAnimation[i]) || string.IsNullOrEmpty(toAnimation[i])) continue;
                stateData.SetMix(fromAnimation[i], toAnimation[i], duration[i]);
            }
            return stateData;
        }
    }
}
