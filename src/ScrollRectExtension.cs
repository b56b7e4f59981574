/*
 * Reports whether a ScrollRect's content is larger than its viewport along its scroll direction.
 */
using UnityEngine.UI;

public static class ScrollRectExtension {

    /// <summary>
    ///  コンテンツ要素の幅、もしくは高さがビュー要素よりも大きいか
    /// </summary>
    /// <returns>true:コンテンツ サイズがビュー要素よりも大きい</returns>
    public static bool IsContentSizeOverViewPort(this ScrollRect self) {
        // A missing content or viewport counts as not overflowing.
        if (self.content == null || self.viewport == null) return false;
        var isContentOnWidth = self.content.rect.width > self.viewport.rect.width;
        var isContentOnHeight = self.content.rect.height > self.viewport.rect.height;
        // Width is compared when horizontal scrolling is on, otherwise height, so a ScrollRect
        // with both directions enabled is judged by width only.
        return self.horizontal ? isContentOnWidth : isContentOnHeight;
    }
}
