/*
 * Fills a result popup with every achievement track of a chart. For each track it shows the larger
 * of the stored best and the new value, and gives each reward item a state. Rewards crossed for
 * the first time are collected, and each one starts its animation a fixed step later than the one
 * before, so they animate in sequence. If anything was newly earned, input is blocked until the
 * last animation ends. The reward popup then opens, after a tutorial scene first when the tutorial
 * is running.
 */
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;
using System.Collections.Generic;

/// <summary>
/// レジェンド達成時の報酬を表示するポップアップ
/// </summary>
public class AchievePopup : BasePopUp<AchievePopup>
{
    const float AnimationDelayTime = 0.1f;
    const float AnimationTime = 1.7f;
    const int TutorialAdvId = 5;
    public void SetData(Chart chart, long[] newValues)
    {
        getChild<Text>("Name").text = chart.MusicMaster.MusicName + "　　　" + ((Difficulty)chart.Master.Difficulty).ToString().ToUpper();

        setLiveStageCloseButton();

        const float delayTime = AnimationDelayTime;
        // Starts one step below zero so the first newly earned reward gets delay 0; three new
        // rewards get 0, 0.1 and 0.2 seconds.
        float endTime = -delayTime;

        List<LiveRewardMaster> getRewards = new List<LiveRewardMaster>();

        for (int i = 0; i < chart.userAchieveList.Length; i++)
        {
            // Track i is read from the i-th child of main, and newValues is indexed in the same
            // order as userAchieveList.
            Transform obj = main.transform.GetChild(i);
        
            ImageString str = obj.Find("Number").GetComponent<ImageString>();
            str.Initialize(ImageString.Type.LiveStageAchieve);
            str.SetText(Mathf.Max(chart.userAchieveList[i].highValue, newValues[i]));

            AchieveItem[] items = obj.GetComponentsInChildren<AchieveItem>();
            List<LiveRewardMaster> rewards = chart.GetAchieveRewardList(i);

            // Entry 0 of the reward list gets no item, so item j shows reward j+1 and the loop
            // runs Count - 1 times.
            for(int j = 0; j < rewards.Count - 1; j++)
            {
                LiveRewardMaster reward = rewards[j + 1];

                AchieveItem.State state = AchieveItem.State.NotAchieved;
                // A rank already held is checked before the border, so a reward is counted as
                // newly earned only once.
                if (chart.userAchieveList[i].highRank >= reward.Rank)
                {
                    state = AchieveItem.State.AlreadyAchieved;
                }
                else if (newValues[i] >= reward.Border)
                {
                    state = AchieveItem.State.AchieveNow;
                    getRewards.Add(reward);
                    endTime += delayTime;
                }

                items[j].SetData(rewards[j + 1], state, endTime);
            }
        }

        //レジェンドを達成していたら
        if (getRewards.Count > 0)
        {
            System.Action showReward = () =>
            {
                BasePopUp<AchieveRewardPopup>.CreateInstance((popup) =>
                {
                    popup.SetData(getRewards);
                    popup.Show();
                }, PopUpAlphaType.Light);
            };

            InputBlocker.Instance.Block();
            // Waits for the last item's start plus the full animation length; with two new rewards
            // that is 0.1 + 1.7 = 1.8 seconds.
            StartCoroutine(GameUtility.WaitSeconds(() =>
            {
                InputBlocker.Instance.Release();

                // チュートリアル中のみ
                if (TutorialManager.Instance.InTutorial)
                {
                    setUnderAdvOrder();
                    // Together with the ordering change above, sets every particle renderer in the
                    // popup to sorting order 1500 before the tutorial scene plays.
                    main.GetComponentsInChildren<ParticleSystemRenderer>().ForEach(p => p.sortingOrder = 1500);
                    TutorialManager.Instance.PlayADV(5, showReward);
                }
                else
                {
                    showReward();
                }
            }, endTime + AnimationTime));
        }
    }
}
