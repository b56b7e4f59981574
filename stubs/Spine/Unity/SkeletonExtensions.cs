// Stand-in for spine-unity's Spine.Unity.SkeletonExtensions (library not available here): Unity colour on attachments.
using UnityEngine;

namespace Spine.Unity
{
    public static class SkeletonExtensions
    {
        public static void SetColor(this RegionAttachment attachment, Color color)
        {
            attachment.R = color.r;
            attachment.G = color.g;
            attachment.B = color.b;
            attachment.A = color.a;
        }
    }
}
