/*
 * Shows one card's intimacy gain on the live result screen. SetData works out the previous value
 * as the new total minus the points just earned, then fills the fixed labels. StartAnimation runs
 * a frame-by-frame gauge fill alongside a counting number, and onFinish fires once the gauge loop
 * ends. SetData must run first, because the animation reads the stored numbers and step count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using NetworkModel;

public class IntimateItem : MonoBehaviour
{
    [SerializeField]
    private CardIcon icon;
    [SerializeField]
    private Image gaugeCover;
    [SerializeField]
    private ImageString before;
    [SerializeField]
    private ImageString after;
    [SerializeField]
    private ImageString max;
    [SerializeField]
    private UnityEngine.Events.UnityEvent onFinish;

    private long beforeNum;
    private long afterNum;
    private long maxNum;
    private int step;

    public void SetData(CardReward reward, int step)
    {
        afterNum = reward.intimatePoint;
        beforeNum = afterNum - reward.getIntimatePoint;
        maxNum = reward.maxIntimatePoint;

        this.step = step;

        icon.SetData(CardMaster.GetByPK(reward.Icon.cardId));
        before.Initialize(ImageString.Type.LiveStageIntimateGray);
        before.SetText(beforeNum);
        after.Initialize(ImageString.Type.LiveStageIntimatePink);
        max.Initialize(ImageString.Type.LiveStageAchieve);
        max.SetText(maxNum);
    }

    public void StartAnimation()
    {
        StartCoroutine(gaugeAnime());
        after.StartNumberAnimation(step, (int)beforeNum, (int)afterNum);
    }

    private IEnumerator gaugeAnime()
    {
        for (int i = 1; i <= step; i++)
        {
            if (maxNum != 0)
                gaugeCover.fillAmount = (beforeNum + (afterNum - beforeNum) * i / step) / (float)maxNum;
            yield return null;
        }
        // When step is zero or less, the loop body never runs and this fires at once, inside
        // StartAnimation.
        onFinish.Invoke();
    }
}
