/*
 * Tracks whether the pointer is held on a UI element, raising OnDown on press and OnUp on release;
 * leaving the element while held also counts as a release, so IsPointerDown drops to false as soon
 * as the pointer exits.
 */
using UnityEngine.EventSystems;

/// <summary>
/// そのボタンを押しているかどうか取れるButton
/// </summary>
public class HoldStateButton : UIBehaviour, IEventSystemHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    public event System.Action OnDown;
    public event System.Action OnUp;

    public bool IsPointerDown { get; private set; }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        IsPointerDown = true;
        if (OnDown != null) { OnDown(); }
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        onPointUp();
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        // ボタンの範囲内でPointerUpするとOnPointerExitが動かない
        // ボタンの範囲外でPointerUpしてもOnPointerUpが動く

        if (IsPointerDown) { onPointUp(); }
    }

    /// <summary>
    /// Shared release path for both pointer-up and exit-while-held.
    /// </summary>
    private void onPointUp()
    {
        IsPointerDown = false;
        if (OnUp != null) { OnUp(); }
    }
}
