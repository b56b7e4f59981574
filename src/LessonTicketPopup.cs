/*
 * Popup shell for lesson tickets; its initialization only hides the standard close button.
 */
using UnityEngine;

/// <summary>
/// レッスンチケットを表現するポップアップ。
/// </summary>
public class LessonTicketPopup : BasePopUp<LessonTicketPopup>
{
    protected override void initialize()
    {
        setCloseButton(false);
    }
}
