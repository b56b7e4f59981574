// Stand-in for spine-unity's Spine.Unity.SkeletonAnimation (library not available here): a SkeletonRenderer with an
// AnimationState that each Update advances by the engine's Time.deltaTime * timeScale (see Spine/AnimationState.cs).
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : SkeletonRenderer
    {
        public float timeScale = 1f;
        [NonSerialized] public Spine.AnimationState state;

        public Spine.AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state;
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            base.Initialize(overwrite);
            AnimationStateData stateData = skeletonDataAsset != null ? skeletonDataAsset.GetAnimationStateData() : new AnimationStateData(skeleton.Data);
            state = new Spine.AnimationState(stateData);
        }

        public virtual void Update()
        {
            if (!valid || state == null) return;
            // A paused skeleton (timeScale 0, or the engine's Time.timeScale 0) does not advance at all.
            float delta = Time.deltaTime * timeScale;
            if (delta > 0f) state.Update(delta);
        }
    }
}
