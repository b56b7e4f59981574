/*
 * Lists rewards in a popup by cloning the first reward item in the layout once per entry and then
 * destroying that template. Legend rewards are first summed per reward type. Login bonus entries
 * and single rewards are turned into RewardData and go through the list overload. A shared
 * finishing step wires the OK button, grows the frame by one row height per entry up to a cap, and
 * turns on scrolling past that cap.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// レジェンドを達成した時に、報酬を表示するポップアップ
/// </summary>
public class AchieveRewardPopup : FlatPopup<AchieveRewardPopup>
{
    public Button OkButton { get; private set; }

    private const int ItemHeight = 67;
    private const int MaxHeight = 230;

    /// <summary>
    /// 引数にとったリストの報酬を渡して表示する(リザルトのレジェンド達成報酬)
    /// </summary>
    public void SetData(List<LiveRewardMaster> rewards)
    {
        //報酬を種類ごとにまとめる
        AutoInitializeDictionary<long, long> rewardDictionary = new AutoInitializeDictionary<long, long>();
        foreach (LiveRewardMaster reward in rewards)
        {
            // Counts of the same reward type are added into one entry; rewards of type 3 with
            // counts 10 and 5 give a single row of 15.
            rewardDictionary[reward.RewardType] += reward.RewardNum;
        }

        //報酬1個目の表示をテンプレートに使用する
        AchieveRewardItem itemBase = main.GetComponentInChildren<AchieveRewardItem>();

        foreach (var pair in rewardDictionary)
        {
            AchieveRewardItem item = Instantiate(itemBase);
            // Only the type and the summed count are passed; the id argument is 0.
            item.SetData(new RewardData(pair.Key, 0, pair.Value));
            item.transform.SetParent(itemBase.transform.parent);
        }

        postProcessSetData(itemBase, rewardDictionary.Count());
    }

    /// <summary>
    /// 引数にとったリストの報酬を渡して表示する(ログインボーナスの報酬)
    /// </summary>
    public void SetData(List<LoginBonusDetailMaster> masterList)
    {
        var data = masterList.Select(m => new RewardData(m.RewardType, m.RewardId, m.RewardNum));
        // The login bonus list ends up in the same RewardData overload as a single reward.
        SetData(data.ToList());
    }

    /// <summary>
    /// 引数にとったアイテムを表示する
    /// </summary>
    public void SetData(RewardData rewardData)
    {
        var list = new List<RewardData>();
        list.Add(rewardData);
        SetData(list);
    }

    /// <summary>
    /// 引数にとったリストの報酬を渡して表示する(特異ケース用)
    /// </summary>
    public void SetData(List<RewardData> rewardDatas)
    {
        AchieveRewardItem itemBase = main.GetComponentInChildren<AchieveRewardItem>();

        foreach (var rewardData in rewardDatas)
        {
            AchieveRewardItem item = Instantiate(itemBase);
            item.SetData(rewardData);
            item.transform.SetParent(itemBase.transform.parent);
        }

        postProcessSetData(itemBase, rewardDatas.Count());
    }

    private void postProcessSetData(AchieveRewardItem itemBase, int rewardCount)
    {
        OkButton = setOKButton();
        OkButton.onClick.AddListener(this.Hide);

        this.setCloseButton(false);

        LayoutElement frame = getChild<LayoutElement>("Frame");
        // Each row adds 67; three rows add 201 to the frame's minimum height, and any total over
        // 230 is clamped and the scroll view is enabled.
        frame.minHeight += rewardCount * ItemHeight;
        //報酬の数が多すぎる場合はスクロールができるようにしておく
        if (frame.minHeight > MaxHeight)
        {
            frame.minHeight = MaxHeight;
            main.GetComponentInChildren<ScrollRect>().enabled = true;
        }

        // The template is destroyed only here, after every clone has been made from it.
        Destroy(itemBase.gameObject);
    }
    public void UpdateAttention(MessageID messageId)
    {
        UpdateAttention(MessageManager.GetMessage(messageId));
    }

    public void UpdateAttention(string message)
    {
        getChild<Text>("Attention").text = message;
    }
}
