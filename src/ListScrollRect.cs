/*
 * A ScrollRect that records whether a drag is in progress, so list nodes can ignore taps made
 * while dragging, and that can block new drags.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// ちょっとスクロールしただけで位置が変わってしまう現象を防ぐために用意
/// 制限時間5分で用意したので改良の余地はたくさんあります
/// </summary>
public class ListScrollRect : ScrollRect, IBeginDragHandler, IEndDragHandler
{
    public bool IsDragged { get; private set; }

    public bool CanDrag { get; private set; }

    private void Awake()
    {
        this.IsDragged = false;
        this.CanDrag = true;
    }

    public override void OnBeginDrag(PointerEventData eventData) { if (!CanDrag) { return; } base.OnBeginDrag(eventData); this.IsDragged = true; }
    public override void OnDrag(PointerEventData eventData) { if (!CanDrag) { return; } base.OnDrag(eventData); }
    /// <summary>
    /// Not gated by CanDrag, so IsDragged is still reset when drag is disabled mid-drag.
    /// </summary>
    public override void OnEndDrag(PointerEventData eventData) { base.OnEndDrag(eventData); this.IsDragged = false; }

    /// <summary>
    /// Zeroing velocity also stops any scrolling that is still moving from inertia.
    /// </summary>
    public void DisableDrag() { this.CanDrag = false; this.velocity = Vector2.zero; }
    public void EnableDrag() { this.CanDrag = true; }
}
