/*
 * Turns one drag into at most one four-way flick. Drag deltas add up from begin to end. At the
 * end, if either axis total exceeds 96 units, the larger axis decides the direction raised through
 * FlickMessage. For example, a total of (40, −120) raises Bottom.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class PrivateLessonGame03Flick : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary> フリックの検知幅</summary>
    const float FlickDetect = 96f;

    // 上下左右と合っている数字
    public enum Direction
    {
        /// <summary>
        /// The numeric order (Left, Top, Right, Bottom) is relied on as an array index by the
        /// command window.
        /// </summary>
        Left,
        Top,
        Right,
        Bottom,
    }


    /// <summary>
    /// Invoked directly, so a subscriber must be attached before any flick is detected.
    /// </summary>
    public event Action<Direction> FlickMessage;

    float diffX;
    float diffY;

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        // Each drag starts from zero totals.
        diffX = 0;
        diffY = 0;
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        flickMove(eventData);
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        // The final delta is added before the check.
        flickMove(eventData);
        checkFlick();
    }

    private void flickMove(PointerEventData eventData)
    {
        diffX += eventData.delta.x;
        diffY += eventData.delta.y;
    }

    private void checkFlick()
    {
        var absDiffX = Mathf.Abs(diffX);
        var absDiffY = Mathf.Abs(diffY);

        if (absDiffY > FlickDetect || absDiffX > FlickDetect)
        {
            //上下左右のどっち判定
            if (absDiffY > absDiffX)
            {
                this.FlickMessage(diffY > 0 ? Direction.Top : Direction.Bottom);
            }
            else
            {
                this.FlickMessage(diffX > 0 ? Direction.Right : Direction.Left);
            }

            // Totals are reset only after a flick fires.
            diffX = 0;
            diffY = 0;
        }
    }
}
