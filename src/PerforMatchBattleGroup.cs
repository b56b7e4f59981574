/*
 * Holds a fixed array of card slots for one group. It fills the slots from player or rival data,
 * blacks out slots by the status the server sends, and lights the selection frames of cards
 * ordered for the current round. The selected Hp and Atk totals are summed on demand over the
 * cards flagged IsSelected.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// グループ単位のカードのデータ保持および制御クラス
/// </summary>
public class PerforMatchBattleGroup : MonoBehaviour
{
    [SerializeField]
    public PerforMatchBattleCard[] UnitCards;

    public long TotalSelectedHP { get {  return UnitCards.Where(c => c.IsSelected).Select(c => c.Hp).Sum(); } }
    public long TotalSelectedAtk { get {  return UnitCards.Where(c => c.IsSelected).Select(c => c.Atk).Sum(); } }

    PerforMatchBattleUnitPanel.User userType;

    /// <summary>
    /// 保持するグループのプレイヤーカードデータ群を初期化
    /// </summary>
    /// <param name="cards"></param>
    /// <param name="panel"></param>
    public void SetCardsForPlayer(NetworkModel.UnitCard[] cards, PerforMatchBattleUnitPanel panel)
    {
        userType = PerforMatchBattleUnitPanel.User.Player;
        // Slots are filled by position; if fewer cards are given than there are slots, the
        // remaining slots are not initialized.
        for (int i = 0; i < cards.Length; i++)
        {
            this.UnitCards[i].InitializeForPlayer(cards[i], panel);
        }
    }

    /// <summary>
    /// 保持するグループのライバルカードデータ群を初期化
    /// </summary>
    /// <param name="cards"></param>
    /// <param name="panel"></param>
    public void SetCardsForRival(NetworkModel.TeamBattleRivalUnitCard[] cards, PerforMatchBattleUnitPanel panel)
    {
        userType = PerforMatchBattleUnitPanel.User.Rival;
        for (int i = 0; i < cards.Length; i++)
        {
            this.UnitCards[i].InitializeForRival(cards[i], panel);
        }
    }

    /// <summary>
    /// 保持するグループのカードデータ群を更新
    /// </summary>
    /// <param name="card"></param>
    public void UpdateGroupData(NetworkModel.TeamBattleUnitCardBase[] card)
    {
        // The loop runs over the slots, so card must have at least as many entries; a status of 1
        // blacks out the slot at the same position.
        for (int i = 0; i < this.UnitCards.Length; i++)
        {
            if (card[i].cardStatus == 1)
            {
                UnitCards[i].BlackOutImage();
            }
        }
    }

    /// <summary>
    /// 指定していた戦闘で一回戦闘を開始したときに試合で出るユニットのハイライトを表示
    /// </summary>
    /// <param name="orderedCards">結果でっ保持しているユニットデータ群</param>
    /// <param name="curRound">保持していた現在のラウンド数</param>
    public void ShowSelectedCard(NetworkModel.TeamBattleRivalUnitOrder[] orderedCards, long curRound)
    {
        // diff is the number of order ids used by earlier rounds, e.g. 3 slots in round 2 gives 3,
        // so order ids 4 to 6 become frame numbers 1 to 3 and indices 0 to 2.
        var diff = UnitCards.Length * (curRound - 1);
        for (int i = 0; i < UnitCards.Length; i++)
        {
            if (isCurRoundOrder(orderedCards[i].orderId, curRound))
            {
                var num = orderedCards[i].orderId - diff;
                UnitCards[i].ShowSelectFrame((int)num - 1);
            }
        }
    }

    /// <summary>
    /// 返ってきたデータ群に保持していたオーダーが一致しているか
    /// </summary>
    bool isCurRoundOrder(long orderId, long curRound)
    {
        // Each round takes three order ids, e.g. round 2 accepts 4, 5 and 6.
        return (curRound - 1) * 3 < orderId &&  orderId <= curRound * 3;
    }

    /// <summary>
    /// 現在選択しているカードのリスト取得
    /// </summary>
    public List<PerforMatchBattleCard> GetSelectedCards()
    {
        var instance = new List<PerforMatchBattleCard>();
        for (int i = 0; i < UnitCards.Length; i++)
        {
            if (UnitCards[i].IsSelected)
            {
                instance.Add(this.UnitCards[i]);
            }
        }
        return instance;
    }
}
