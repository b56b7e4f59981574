/*
 * Shows the title, type icon, cost and difficulty stars of the chart picked on the song select
 * screen. After a short delay it changes the background (except for MultiPanic) and starts the
 * chart's BGM. UpdateInfo stores the chart and restarts the coroutine. The protected virtual steps
 * let a subclass change each part.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SongSelectInfo : MonoBehaviour
{
    private const float TypeIconOffset = -190f;
    private const float LoadWaitTime = 0.1f;
    private const int StarWidth = 20;
    private const int MaxDifficulty = 10;

    [SerializeField]
    protected Text title;

    [SerializeField]
    protected Image type;

    [SerializeField]
    protected Text cost;

    [SerializeField]
    protected Sprite[] typeSprites;

    [SerializeField]
    protected RectTransform starOn;

    [SerializeField]
    protected RectTransform starOff;

    protected NetworkModel.Chart chart;

    public void UpdateInfo(NetworkModel.Chart chart)
    {
        this.chart = chart;

        // Stopping the running coroutine first keeps quick successive picks from letting an older
        // chart's background or BGM fire after its delay.
        StopAllCoroutines();
        StartCoroutine(updateInfo());
    }

    private IEnumerator updateInfo()
    {
        updateTitle();
        updateIcon();
        updateResourceNum();
        updateDifficulty();

        yield return new WaitForSeconds(LoadWaitTime);
        if (chart.Category != ChartCategory.MultiPanic)
        {
            // マルチパニック以外は背景を変更
            BackgroundManager.Instance.SetBackground(chart.GetBGName());
        }
        chart.PlayBGM();
    }

    protected virtual void updateTitle()
    {
        title.text = chart.MusicMaster.MusicName;
        // The icon sits TypeIconOffset from the title's text width; e.g. a title 300 wide puts the
        // icon at local x 110.
        type.transform.SetLocalPositionX(title.preferredWidth + TypeIconOffset);
    }

    protected virtual void updateIcon()
    {
        type.sprite = typeSprites[chart.MusicMaster.Type];
    }

    protected virtual void updateResourceNum()
    {
        cost.text = chart.Master.ResourceNum.ToString();
    }

    protected virtual void updateDifficulty()
    {
        starOff.SetSizeDeltaX(MaxDifficulty * StarWidth);
        // Both bars use 20 units per star. The off bar always spans 10 stars (200), and the on bar
        // covers the chart's stars, e.g. 3 stars give 60.
        starOn.SetSizeDeltaX(StarWidth * chart.Master.DifficultyStar);
    }
}
