// Stand-in for spine-unity's Spine.Unity.SkeletonRenderer (library not available here): makes the Skeleton from its
// SkeletonDataAsset and raises OnRebuild; nothing is drawn. With no data asset (or no JSON) it holds an empty skeleton.
using System;
using UnityEngine;

namespace Spine.Unity
{
    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonRenderer : MonoBehaviour
    {
        public delegate void SkeletonRendererDelegate(SkeletonRenderer skeletonRenderer);

        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName = "default";
        [NonSerialized] public bool valid;
        [NonSerialized] public Skeleton skeleton;

        public event SkeletonRendererDelegate OnRebuild;

        public virtual void Awake()
        {
            Initialize(false);
        }

        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            valid = false;
            SkeletonData data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : null;
            skeleton = new Skeleton(data ?? new SkeletonData());
            if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default" && data != null && data.FindSkin(initialSkinName) != null)
                skeleton.SetSkin(initialSkinName);
            valid = true;
            if (OnRebuild != null) OnRebuild(this);
        }
    }
}
