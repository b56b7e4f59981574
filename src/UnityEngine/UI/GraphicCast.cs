/*
 * A Graphic that builds an empty mesh, so nothing is drawn while it can still act as a raycast
 * target.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    /// <summary>
    /// 透明で、かつタップイベントを補足するやつ
    /// </summary>
    public class GraphicCast : Graphic
    {
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            base.OnPopulateMesh(vh);
            vh.Clear();
        }

    }
}
