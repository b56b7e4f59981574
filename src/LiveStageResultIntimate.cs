/*
 * Shows each card's intimacy gain for the unit, then chains popups for cards whose max-intimacy
 * reward count is above zero. ShowPopup shows the queued cards one at a time; each closing calls
 * it again, and onFinish runs once the queue is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using NetworkModel;

public class LiveStageResultIntimate : LiveStageResultPart
{
    [SerializeField]
    private Text unitId;
    [SerializeField]
    private Text unitName;
    [SerializeField]
    private IntimateItem[] items;

    private Action onFinish;
    private Queue<CardReward> popups = new Queue<CardReward>();

    public override void Initialize(LiveStageResultManager.Data data, Action onFinish)
    {
        unitId.text = data.Unit.UnitIdString;
        unitName.text = data.Unit.unitName;

        var crs = data.Result.cardRewardList;
        // Expects at least as many items as card rewards; each item animates over 20 frames.
        for (int i = 0; i < crs.Length; i++)
        {
            items[i].SetData(crs[i], 20);
            if (crs[i].maxIntimateRewardGet > 0)
                popups.Enqueue(crs[i]);
        }

        this.onFinish = onFinish;
    }

    public void StartAnimation()
    {
        items.ForEach(i => i.StartAnimation());
    }

    public void ShowPopup()
    {
        if (popups.Count == 0)
        {
            onFinish();
            return;
        }

        BasePopUp<IntimatePopup>.CreateInstance(popup =>
        {
            popup.SetData(popups.Dequeue());
            // Closing the popup re-enters ShowPopup, which either shows the next card or finishes.
            popup.OnClose += ShowPopup;
            popup.Show();
            SoundManager.Instance.PlaySE(SE.LevelUp);
        }, PopUpAlphaType.Light);
    }
}
