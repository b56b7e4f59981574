/*
 * Builds and refreshes the prize exchange tab lists. MakeList stores the reward used as the
 * exchange currency. Once the base list is built, it sorts each tab, sets the button icon, updates
 * the manager's status and runs the caller's callback. UpdatePrizeList rebuilds all tabs from
 * server categories. PointNum reports the player's current amount of that currency, using
 * EventPointNum when it is an event point.
 */
using System.Linq;
using Donuts;
using Donuts.Common;
using Logic.EnumHelper;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プレゼント交換所のリストマネージャークラス
/// </summary>
public class PrizeShopListManager : TabListManagerBase<PrizeShopListData, PrizeShopScrollList>
{
    //Prefab側で設定する変数

    [SerializeField]
    private PrizeShopManager manager;

    [SerializeField]
    private LevelUpAnimationManager levelUpAnim;

    public RewardData Data { get; private set; }
    public long PointNum
    {
        get
        {
            // Event points come from EventPointNum, which must be set from outside; other types
            // use the reward's own current count.
            return Data.Type != RewardType.EventPoint ? Data.GetCurrentNum() : EventPointNum;
        }
    }

    /// <summary>
    /// イベントポイントは特殊に処理する
    /// </summary>
    public long EventPointNum { private get; set; }

    /// <summary>
    /// データを元にリストを作成する
    /// </summary>
    /// <param name="callback">終了処理</param>
    /// <param name="buttonIconImage">ボタンのアイコン画像</param>
    /// <param name="data">リワード情報</param>
    /// <param name="pointName">獲得リワード名</param>
    public void MakeList(System.Action callback, UnityEngine.Sprite buttonIconImage, RewardData data, string pointName)
    {
        Data = data;

        // Sorting runs in the completion callback, after the base list has been built.
        MakeList(() =>
        {
            //交換できない商品を後に並び替える
            orderDatas();

            scrollList.SetButtonIcon(buttonIconImage);
            manager.UpdateStatus();
            callback();
        });
    }

    /// <summary>
    /// プレゼントのリストを更新する
    /// </summary>
    /// <param name="data">リワードマスタのデータ</param>
    public void UpdatePrizeList(PrizeCategory[] data)
    {
        manager.UpdateStatus();

        // Each category becomes one tab's list, in the order of the array.
        SetUp(data.Select(c => c.prizeItemList.Select(x => new PrizeShopListData(x)).ToList()).ToList());
        //交換出来ない商品を並び替える
        orderDatas();
        Reload();
    }

    /// <summary>
    /// 交換できない商品を後に並び替える
    /// </summary>
    private void orderDatas()
    {
        dataList.ForEach(d => d.Sort((x, y) =>
        {
            // Comparing y to x puts tradable items first; ties fall back to ascending Priority.
            // Example: two tradable items with priorities 3 and 1 end up ordered 1, 3.
            int result = y.IsTradable().CompareTo(x.IsTradable());
            return result == 0 ? x.Master.Priority.CompareTo(y.Master.Priority) : result;
        }));
    }

    /// <summary>
    /// 経験値UpのLevelUP演出を再生
    /// </summary>
    public void AnimateLevelUp()
    {
        levelUpAnim.Play();
    }
}
