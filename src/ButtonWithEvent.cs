/*
 * A Button whose click handler, when the button is active and interactable, stores the press point
 * converted to world space in PressedPosition and then invokes onClick.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// クリック時のストライクゾーンを表示するやつ
/// </summary>
public class ButtonWithEvent : Button
{
    /// <summary>
    /// タップされた画面のワールド座標を返すやつ
    /// </summary>
    public Vector3 PressedPosition { get; private set; }

    /// <summary>
    /// クリックされたときの処理
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData)
    {
        if (!IsActive() || !IsInteractable())
            return;
        // This is set before onClick so that listeners read the position of this click.
        PressedPosition = GameUtility.ConvertScreenPosToWorldPos(eventData.pressPosition);
        onClick.Invoke();
    }
}
