// Stand-in for spine-unity's Spine.Unity.SpineAttachment (library not available here): finds an attachment by a
// "skin/slot/attachment" path in a skeleton's data ("slot/attachment" means the default skin).
using System;

namespace Spine.Unity
{
    /// <summary>
    /// Splits the path on '/': the last two parts name slot and attachment, a third-from-last or
    /// earlier first part the skin; anything not found gives null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAttachment : Attribute
    {
        public static Attachment GetAttachment(string attachmentPath, SkeletonDataAsset skeletonDataAsset)
        {
            SkeletonData skeletonData = skeletonDataAsset.GetSkeletonData(true);
            return skeletonData == null ? null : GetAttachment(attachmentPath, skeletonData);
        }

        public static Attachment GetAttachment(string attachmentPath, SkeletonData skeletonData)
        {
            if (string.IsNullOrEmpty(attachmentPath)) return null;
            string[] parts = attachmentPath.Split('/');
            if (parts.Length < 2) return null;
            string skinName = parts.Length >= 3 ? parts[0] : string.Empty;
            string slotName = parts[parts.Length - 2];
            string name = parts[parts.Length - 1];
            Skin skin = string.IsNullOrEmpty(skinName) ? skeletonData.DefaultSkin : skeletonData.FindSkin(skinName);
            int slotIndex = skeletonData.FindSlotIndex(slotName);
            return skin == null || slotIndex < 0 ? null : skin.GetAttachment(slotIndex, name);
        }
    }
}
