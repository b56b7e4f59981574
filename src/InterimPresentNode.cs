/*
 * Displays one interim-box present with a countdown to its deadline. ChangeData stops any running
 * timer, resets the frame and labels, and starts the timer with the seconds left. When the timer
 * runs out, displayTimeOverInfo makes the present unselectable, greys the frame and asks the
 * parent node to refresh. UpdateData shows an expired entry with the invalid frame colour even
 * before the timer fires.
 */
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 一時受取BOXの子リストのプレゼントクラス
/// </summary>
public class InterimPresentNode : PresentNode
{
    [SerializeField]
    private LimitedShopTimer timer = null;

    [SerializeField]
    private Text timeOver = null;

    [SerializeField]
    private Image timerFrame = null;

    [SerializeField]
    private Material grayout = null;

    private readonly Color32 SelectedColor = new Color32(0x5b, 0xff, 0xff, 0xa4);

    private readonly Color32 InvalidColor = new Color32(0x00, 0x00, 0x00, 0x52);

    /// <summary>
    /// データを元にタイマーを動かすクラス
    /// </summary>
    /// <param name="iData">パーセントデータ</param>
    public override void ChangeData(IListData iData)
    {
        // The timer is stopped first because the node may be reused for another present, and the
        // running countdown belongs to the old one.
        timer.StopTime();
        base.ChangeData(iData);

        if (data.IsEmpty)
        {
            return;
        }

        timerFrame.material = null;
        selectFrame.color = SelectedColor;

        timeOver.gameObject.SetActive(false);
        timer.gameObject.SetActive(true);

        // Example: a deadline of 1000 with the current time at 940 gives 60 seconds; zero or a
        // negative value means the present has already expired.
        var leftSec = data.Deadline - Utility.GetUnixTime();
        timer.SetTime(leftSec, () => displayTimeOverInfo());

        UpdateData();
    }

    /// <summary>
    /// 制限時間に応じたデータ表示クラス
    /// </summary>
    public override void UpdateData()
    {
        base.UpdateData();

        if (data != null)
        {
            var currentTime = Utility.GetUnixTime();
            if (data.Deadline - currentTime <= 0)
            {
                selectFrame.color = InvalidColor;
                updateSelectFrame(true);
            }
        }
    }

    /// <summary>
    /// 制限時間表示クラス
    /// </summary>
    private void displayTimeOverInfo()
    {
        IsSelectable = false;
        data.IsPickuped = false;
        data.IsSelectable = false;
        // Clearing the selection through SetIsSelected also takes this present's amount out of the
        // manager's selection totals if it was selected.
        data.SetIsSelected(false);
        timeOver.gameObject.SetActive(true);
        timer.gameObject.SetActive(false);
        timerFrame.material = grayout;
        (parent as InterimPresentParentNode).UpdateTimeOverDisplay();
    }
}
