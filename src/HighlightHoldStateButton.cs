using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Buttonを押し続けると画像の指定部分を発光させ、離すと発光をやめる
/// </summary>
public class HighlightHoldStateButton : HoldStateButton
{
    /// <summary>ボタンの画像</summary>
    [SerializeField]
    private Image buttonImage;
    /// <summary>発光中のマテリアル</summary>
    [SerializeField]
    private Material pressedMaterial;

    /// <summary>
    /// Button - Press
    /// </summary>
    /// <param name="eventData">-</param>
    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        changeButtonMeaterial(true);
    }

    /// <summary>
    /// Button - Press解除
    /// </summary>
    /// <param name="eventData">-</param>
    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        changeButtonMeaterial(false);
    }

    /// <summary>
    /// ボタンの上から離れたときに発火
    /// </summary>
    /// <param name="eventData">-</param>
    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        // Leaving the button also clears the glow, so dragging off it does not leave it lit.
        changeButtonMeaterial(false);
    }
    
    /// <summary>
    /// 発光するかしないか
    /// </summary>
    /// <param name="isButtonPress">発光させるかどうか</param>
    private void changeButtonMeaterial(bool isButtonPress)
    {
        // Null restores the Image's default material.
        buttonImage.material = isButtonPress ? pressedMaterial : null;
    }
}
