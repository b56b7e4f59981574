using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A scroll list laid out in one column by a VerticalLayoutGroup; nodes are created as the list
/// scrolls down to them.
/// </summary>
public class VerticalListManager<Node, Data> : LayoutGroupListManager<Node, Data>
    where Node : LayoutGroupListNode<Data>
{
    [SerializeField] VerticalLayoutGroup layout = null;

    /// <summary>
    /// Height of one node as the template has it.
    /// </summary>
    public float NodeHeight
    {
        get { return nodeBase.GetComponent<RectTransform>().sizeDelta.y; }
    }

    /// <summary>
    /// Content height for the current data with every node at NodeHeight, worked out at each
    /// reload.
    /// </summary>
    public float DefaultContentsSize { get; private set; }

    protected override int getNumOfRow()
    {
        return datas.Count;
    }

    protected override float getContentSize(int rowNum)
    {
        // Rows plus the gaps between them plus padding. For example, 4 rows of 100 with spacing
        // 10 and padding 20 give 450.
        DefaultContentsSize = rowNum * NodeHeight + Mathf.Max(0, rowNum - 1) * layout.spacing + layout.padding.vertical;
        return DefaultContentsSize;
    }

    protected override int getNumOfCreatableNodes()
    {
        var posYFromTop = scrollRect.content.anchoredPosition.y + MaskHeight;
        // Rows covered from the top down to the bottom edge of the mask, capped at the data count.
        var num = Mathf.CeilToInt(posYFromTop / (NodeHeight + layout.spacing));
        return Mathf.Min(num, datas.Count);
    }
}
