/*
 * Holds one present row for the present box and tracks how selecting it changes the manager's
 * running totals. The constructor builds the reward data from a network present, or an empty
 * placeholder when given null; interim presents also carry a deadline. SetIsSelected adds or
 * subtracts the reward count from the matching total on the shared list manager. HasPlayerMaxNum
 * checks those totals against the player's holding limits before a new selection is made.
 */
using System.Collections.Generic;
using Donuts.Common;
using Logic.EnumHelper;

/// <summary>
/// プレゼント画面のデータクラス
/// </summary>
public class PresentListData : IListData, IIconListChildData
{
    /// <summary>
    /// リストマネージャー
    /// </summary>
    private PresentListManagerBase listManager;

    /// <summary>
    /// 選択状態
    /// </summary>
    private bool oldStatus;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="present">プレゼントのネットワークモデルクラス</param>
    /// <param name="listManager">プレゼントのリストマネージャークラス</param>
    public PresentListData(NetworkModel.UserPresent present, PresentListManagerBase listManager)
    {
        IsSelected = false;
        // oldStatus starts equal to IsSelected, so a first SetIsSelected(false) changes no totals.
        oldStatus = IsSelected;
        IsPickuped = false;
        IsEmpty = present == null;
        IsSelectable = !IsEmpty;
        // -1 marks a present without a deadline; only InterimPresent instances overwrite it.
        Deadline = -1;

        this.listManager = listManager;
        if (!IsEmpty)
        {
            RewardData = new RewardData(present.presentType, present.presentId, present.presentNum);
            UserPresentId = present.userPresentId;
            // Line breaks are removed from the message so it displays on one line.
            PresentInfo = present.message.Replace("\n", string.Empty);
            TypeIdPair = new KeyValuePair<long, long>(present.presentType, present.presentId);
            //カードスパークル中か
            if (RewardData.Type == RewardType.Card && present.cardInfo != null)
            {
                SparkleTime = present.cardInfo.sparkleTime;
            }

            var interimPresent = present as NetworkModel.InterimPresent;
            if (interimPresent != null)
            {
                Deadline = interimPresent.receiveDeadline;
            }
        }
    }

    /// <summary>
    /// 選択されているか
    /// </summary>
    public bool IsSelected { get; set; }

    /// <summary>
    /// ピックアップされているか
    /// </summary>
    public bool IsPickuped { get; set; }

    /// <summary>
    /// 空か
    /// </summary>
    public bool IsEmpty { get; set; }

    /// <summary>
    /// 選択できるか
    /// </summary>
    public bool IsSelectable { get; set; }

    /// <summary>
    /// プレゼントのユーザープレゼントIDを持つプロパティ
    /// </summary>
    public long UserPresentId { get; private set; }

    /// <summary>
    /// プレゼントの情報を持つプロパティ
    /// </summary>
    public string PresentInfo { get; private set; }

    /// <summary>
    /// プレゼントの期限を持つプロパティ
    /// </summary>
    public long Deadline { get; private set; }

    /// <summary>
    /// スパークル時間を取得する
    /// </summary>
    public long SparkleTime { get; private set; }

    /// <summary>
    /// protertyの型とidのセット
    /// </summary>
    public KeyValuePair<long, long> TypeIdPair { get; private set; }

    /// <summary>
    /// プレゼントのリワードデータプロパティ
    /// </summary>
    public RewardData RewardData { get; private set; }

    /// <summary>
    /// 選択状態の設定メソッド
    /// </summary>
    /// <param name="isSelected">選択されているか</param>
    public void SetIsSelected(bool isSelected)
    {
        IsSelected = isSelected;

        // Totals change only on a real transition, so repeated calls with the same value never
        // count a reward twice. Example: selecting a card with Num 3 adds 3 to
        // SelectingCardTotalNum, and deselecting it subtracts 3.
        if (oldStatus != isSelected)
        {
			oldStatus = IsSelected;
        	int judge = IsSelected ? 1 : -1;
            long num = judge * RewardData.Num;

            //カード・オーナメントのnumチェックはIDが存在せず上限が違うため、別途処理をする
            if (RewardData.Type == RewardType.Card)
            {
                listManager.SelectingCardTotalNum += num;
            }
            else if (RewardData.Type == RewardType.Ornament)
            {
                listManager.SelectingOrnamentTotalNum += num;
            }
            else
            {
                // Other rewards are counted per type and id pair, so two presents of the same item
                // share one running total.
                listManager.SelectNumDict[TypeIdPair] += num;
            }
        }
    }

    /// <summary>
    /// プレイヤーが持てる限界値に達しているかどうかを返すHasPlayerMaxNumクラス
    /// </summary>
    public bool HasPlayerMaxNum()
    {
        switch (RewardData.Type)
        {
            case RewardType.Card:
                // Example: 95 cards held, this present gives 3, 4 already selected, limit 100: 95
                // + 3 + 4 = 102 > 100, so it cannot be selected.
                return Player.Instance.UserStatus.cardNum + RewardData.Num + listManager.SelectingCardTotalNum > Player.Instance.UserStatus.maxCardNum;
            case RewardType.Item:
                var item = this.RewardData.ItemMaster;
                return hasOverMaxPresentNum(Player.Instance.GetItemNum(item.ItemId), item.MaxNum);
            case RewardType.Money:
                return hasOverMaxPresentNum(Player.Instance.UserStatus.money, ServerConstKey.MaxGold.GetValue());
            case RewardType.FriendPoint:
                return hasOverMaxPresentNum(Player.Instance.UserStatus.friendPoint, ServerConstKey.MaxFriendPoint.GetValue());
            case RewardType.Ornament:
                return Player.Instance.UserOrnamentList.Length + RewardData.Num + listManager.SelectingOrnamentTotalNum > ServerConstKey.MaxOwnOrnamentNum.GetValue();
            default:
                return false;
        }
    }

    /// <summary>
    /// 最大プレゼント数に達しているかどうか返すクラス
    /// </summary>
    /// <param name="currentNum">現在の数</param>
    /// <param name="maxNum">最大の数</param>
    private bool hasOverMaxPresentNum(long currentNum, long maxNum)
    {
        // Per-id check: the current holding, plus this reward, plus the amounts of already
        // selected presents with the same type and id must not exceed maxNum.
        return currentNum + RewardData.Num + listManager.SelectNumDict[TypeIdPair] > maxNum;
    }
}
