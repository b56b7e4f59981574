/*
 * Sizes a grid-based layout list: the row count comes from the item count and column constraint,
 * and the content height from cell size, spacing and padding.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridListManager<Node, Data> : LayoutGroupListManager<Node, Data>
    where Node : LayoutGroupListNode<Data> {

    [SerializeField] GridLayoutGroup grid = null;

    protected override int getNumOfRow() {
        // Ceiling division: 10 items in 3 columns give 4 rows.
        return (datas.Count + grid.constraintCount - 1) / grid.constraintCount;
    }

    protected override float getContentSize(int rowNum) {
        return rowNum * grid.cellSize.y + (rowNum - 1) * grid.spacing.y + grid.padding.vertical;
    }

    protected override int getNumOfCreatableNodes() {
        var p = scrollRect.content.anchoredPosition;
        var posYFromTop = p.y + MaskHeight;
        // Counts the rows covering the scrolled offset plus the mask height, multiplies by the
        // column count, and caps the result at the item count.
        var columnNum = Mathf.CeilToInt(posYFromTop / grid.cellSize.y);
        var num = columnNum * grid.constraintCount;
        return Mathf.Min(num, datas.Count);
    }
}
