/*
 * Manages one side's unit panel: three groups of three positions, a status panel and a link to the
 * opposite side's panel. Initialize fills the groups from the player's first event unit or from
 * the rival list in the preparation reply. UpdatePanelData and SetRivalOrder later refill them
 * from other replies with the same layout. On the player side, taps push up to three cards onto a
 * stack that records pick order, highlight affected cards on the other panel and enable the
 * manager's next button once full. PlayWinMarkAnimation blocks input and animates the win mark,
 * and iTween releases input at the end.
 */
using System.Collections.Generic;
using System.Linq;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユニット部隊選択のパネルクラス.
/// </summary>
public class PerforMatchBattleUnitPanel : MonoBehaviour
{
    /// <summary>選択パネルのユーザータイプ.</summary>
    public enum User
    {
        /// <summary>プレイヤー.</summary>
        Player,

        /// <summary>対戦相手.</summary>
        Rival,
    }

    /// <summary>勝利マークが大きく表示される時のサイズ.</summary>
    private const float WinMarkLargeSize = 7f;

    /// <summary>勝利マークの移動アニメーションにかかる時間.</summary>
    private const float WinMarkAnimationTime = 0.7f;

    /// <summary>勝利マークの反射アニメーションにかかる時間.</summary>
    private const float WinMarkReflectAnimationTime = 0.3f;

    /// <summary>マックスのスタック数.</summary>
    public const int MaxStack = 3;

    /// <summary>その部隊のグループの総数.</summary>
    private const int GroupCount = 3;

    /// <summary>その部隊のポジションの総数.</summary>
    private const int PositionCount = 3;

    /// <summary>対象のユーザーステータスの名前.</summary>
    [SerializeField]
    private Text userName;

    /// <summary>対象のユーザーステータスのレベル.</summary>
    [SerializeField]
    private Text level;

    /// <summary>ユーザーに依存した背景のカラー.</summary>
    [SerializeField]
    private Image panelBase;

    /// <summary>ユーザーに依存した種別アイコン.</summary>
    [SerializeField]
    private Image typeIcon;

    /// <summary>勝利した時のマーク.</summary>
    [SerializeField]
    private Image winMark;

    /// <summary>勝利した時のアニメーション用のマーク.</summary>
    [SerializeField]
    private Image winMarkReflect;

    /// <summary>部隊選択前のWarning.</summary>
    [SerializeField]
    private Image selectWarning;

    /// <summary>ユニットのグループ.</summary>
    [SerializeField]
    private PerforMatchBattleGroup[] unitGroups;

    /// <summary>選択時にステータスを表示するパネル.</summary>
    [SerializeField]
    private PerforMatchBattleStatus statusPanel;

    /// <summary>PerforMatchBattleManager.</summary>
    [SerializeField]
    private PerforMatchBattleManager manager;

    /// <summary>ステータスの背景のカラー リスト.</summary>
    [SerializeField]
    private Color[] panelBaseColors;

    /// <summary>ステータスの背景の種別アイコン リスト.</summary>
    [SerializeField]
    private Sprite[] typeIconImages;

    /// <summary>もう一方のパネル.</summary>
    [SerializeField]
    private PerforMatchBattleUnitPanel anotherPanel;

    /// <summary>選択枠を表示したカード.</summary>
    private PerforMatchBattleCard nowSearchCard;

    /// <summary>どちらの情報を使用しているか.</summary>
    private User userType;

    /// <summary>ステータス変更用カードの一時格納.</summary>
    private Stack<PerforMatchBattleCard> cardStack;

    /// <summary>相手ユニットのレスポンス結果.</summary>
    private TeamBattleRivalUnitCard[] rivalUnit;

    /// <summary>
    /// カードをランダムにセットするスタック.<br/>
    /// これを元にアニメーションで選ぶ順番を決める.
    /// </summary>
    public Stack<PerforMatchBattleCard> CardStack
    {
        // The top of the stack is the most recently picked card.
        get { return this.cardStack; }
    }

    /// <summary>
    /// 勝利マークの取得.
    /// </summary>
    public Image WinMark
    {
        get { return this.winMark; }
    }

    /// <summary>
    /// 勝利マーク（反射部分）の取得.
    /// </summary>
    public Image WinMarkReflect
    {
        get { return this.winMarkReflect; }
    }

    /// <summary>
    /// 選択したユニットの合計HP.
    /// </summary>
    public long TotalHP
    {
        get
        {
            // Sums each group's selected HP; the groups decide which cards count as selected.
            return this.unitGroups.Select(g => g.TotalSelectedHP).Sum();
        }
    }

    /// <summary>
    /// 選択したユニットの合計Atk.
    /// </summary>
    public long TotalAtk
    {
        get
        {
            return this.unitGroups.Select(g => g.TotalSelectedAtk).Sum();
        }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="task">演出用キュー.</param>
    /// <param name="resPre">対戦準備のレスポンス結果.</param>
    /// <param name="teamType">チームタイプ(属性の側面).</param>
    /// <param name="user">どちらのステータスを参照するか.</param>
    public void Initialize(
        TaskQueue task,
        ResTeamBattlePreparation resPre,
        long teamType,
        User user)
    {
        // 初期化
        this.cardStack = new Stack<PerforMatchBattleCard>();
        // userType decides whether later updates read the player lists or the rival lists.
        this.userType = user;

        // UIの処理
        panelBase.color = panelBaseColors[teamType - 1];
        // Team types are 1-based, so type 1 picks the first color and the first icon.
        typeIcon.sprite = typeIconImages[teamType - 1];

        // The player's name and level come from the local player; the rival's come from the
        // preparation reply.
        this.userName.text = (this.userType == User.Player) ?
                              Player.Instance.UserStatus.userName : resPre.teamBattleRivalStatus.userName;
        var level = (this.userType == User.Player) ?
                     Player.Instance.UserStatus.level : resPre.teamBattleRivalStatus.level;
        this.level.text = "Lv." + level;

        statusPanel.Initialize(teamType);

        // ユニットのデータ取得
        if (user == User.Player)
        {
            // Only the first unit in the player's event unit list is used.
            var cards = Player.Instance.UserEventUnitList[0];

            for (int i = 0; i < GroupCount; i++)
            {
                var group = new UnitCard[PositionCount];
                for (int j = 0; j < PositionCount; j++)
                {
                    // Groups and positions are 1-based in the card data, while the arrays are
                    // 0-based. Positions with no card stay null.
                    var card = cards.GetCardFromPosition(i + 1, j + 1);
                    if (card != null)
                    {
                        group[j] = card;
                    }
                }

                unitGroups[i].SetCardsForPlayer(group, this);
            }
        }
        else
        {
            this.rivalUnit = resPre.teamBattleRivalUnit.teamBattleRivalUnitCardList;

            // index walks the rival list in step with the 3 by 3 loop, so the list must be ordered
            // by group and then by position. An entry that does not match its expected slot leaves
            // that slot null and is not placed elsewhere. For example, index 4 must be group 2,
            // position 2.
            for (int i = 0, index = 0; i < GroupCount; i++)
            {
                var group = new TeamBattleRivalUnitCard[PositionCount];
                for (int j = 0; j < PositionCount; j++, index++)
                {
                    if (this.rivalUnit[index].group == i + 1 &&
                        this.rivalUnit[index].position == j + 1)
                    {
                        group[j] = this.rivalUnit[index];
                    }
                }

                unitGroups[i].SetCardsForRival(group, this);
            }
        }
    }

    /// <summary>
    /// データを更新.
    /// </summary>
    /// <param name="res">演出のレスポンス.</param>
    public void UpdatePanelData(
        ResTeamBattleFight res)
    {
        // The same ordering rule as in Initialize applies: cardList entry i*3+j fills group i+1,
        // position j+1.
        var cardList = (this.userType == User.Player) ?
                        res.teamBattleUnitCardList : res.teamBattleRivalUnitCardList;

        for (int i = 0, index = 0; i < GroupCount; i++)
        {
            var group = new TeamBattleUnitCardBase[PositionCount];
            for (int j = 0; j < PositionCount; j++, index++)
            {
                if (cardList[index].group == i + 1 &&
                    cardList[index].position == j + 1)
                {
                    group[j] = cardList[index];
                }
            }

            unitGroups[i].UpdateGroupData(group);
        }
    }

    /// <summary>
    /// カードが選択された時に受け取る.
    /// </summary>
    /// <param name="targetCard">対象のカード.</param>
    /// <param name="isPlayer">trueの時のみスタックに積み上げる.</param>
    public void UpdateSelectUnit(PerforMatchBattleCard targetCard, bool isPlayer = true)
    {
        // 部隊決定ボタンとかは使わなくするので
        if (this.selectWarning != null)
        {
            this.selectWarning.gameObject.SetActive(false);
        }

        // 選択したカードがすでにスタックの中にあるかどうか.
        bool isOverlap = false;
        // A card counts as already picked only when both CardId and UserCardId match.
        foreach (var c in this.cardStack)
        {
            if (c.CardId == targetCard.CardId && c.UserCardId == targetCard.UserCardId)
            {
                isOverlap = true;
                break;
            }
        }

        // Rival taps never deselect; they only move the search frame.
        if (isOverlap && isPlayer)
        {
            this.deselectPlayerCard(targetCard);
        }
        else
        {
            this.updateSearchCard(targetCard, isPlayer);

            // スタック変更
            if (isPlayer)
            {
                if (this.cardStack.Count < MaxStack)
                {
                    this.cardStack.Push(targetCard);
                    // The frame number is the pick order starting at 0, so the first pick gets 0
                    // and the third gets 2.
                    targetCard.ShowSelectFrame(this.cardStack.Count - 1);

                    // Highlights, on the opposite panel, the cards that the picked card's type
                    // affects.
                    anotherPanel.UpdateEffectFrame(CardMaster.GetByPK(targetCard.CardId).CardTypeMaster.LiveCardType);

                    // 3つのカードをスタックに入れたので、選択終了処理を行う
                    if (this.cardStack.Count >= MaxStack)
                    {
                        // Reaching three picks enables the manager's next button; deselecting
                        // disables it again.
                        manager.ActiveNextButton();
                    }
                }
                else
                {
                    // When the stack is already full, the tap only shows the last picked card's
                    // figures.
                    this.statusPanel.UpdateSelectCardStatus(this.cardStack.Peek());
                }

                // The totals come from the groups, not from the stack passed alongside them.
                this.statusPanel.UpdateStatus(this.cardStack.ToArray(), this.TotalHP, this.TotalAtk);
            }
        }
    }

    /// <summary>
    /// プレイヤーが選んだカードを選択解除する.
    /// </summary>
    /// <param name="targetCard">対象のカード.</param>
    private void deselectPlayerCard(PerforMatchBattleCard targetCard)
    {
        this.statusPanel.UpdateSelectCardStatus(null);
        this.anotherPanel.HideEffectFrame();

        this.nowSearchCard = null;

        manager.DisableNextButton();

        // The count is read before popping because it drops with each pop.
        int pos = this.cardStack.Count;
        for (int i = 0; i < pos; i++)
        {
            // Pops from the top until the target is reached, so later picks are dropped too. With
            // picks A, B, C, deselecting A pops C, then B, then A, and leaves the stack empty.
            var card = this.cardStack.Pop();
            card.HideSelectFrame();

            if (card.UserCardId == targetCard.UserCardId)
            {
                break;
            }
        }

        this.statusPanel.UpdateStatus(this.cardStack.ToArray(), this.TotalHP, this.TotalAtk);
    }

    /// <summary>
    /// 上部パネルにカードの見出しを反映する.
    /// </summary>
    /// <param name="targetCard">対象カード.</param>
    /// <param name="isPlayer">プレイヤー側ならtrue.</param>
    private void updateSearchCard(PerforMatchBattleCard targetCard, bool isPlayer)
    {
        // The match is by CardId only, so tapping the card already under search toggles it off.
        bool isSameCard = this.nowSearchCard != null && this.nowSearchCard.CardId == targetCard.CardId;
        if (isSameCard)
        {
            this.nowSearchCard.HideSearchFrame();
            this.nowSearchCard = null;

            // On the player side, the status panel and effect frame are handled by the stack logic
            // in UpdateSelectUnit instead.
            if (!isPlayer)
            {
                this.statusPanel.UpdateSelectCardStatus(null);
                this.anotherPanel.HideEffectFrame();
            }
        }
        else
        {
            // 相手の見出しのみ枠を表示する.
            if (!isPlayer)
            {
                // Only the rival side shows a search frame. On the player side, nowSearchCard
                // still changes, so the status panel follows the tap.
                targetCard.ShowSearchFrame();

                if (this.nowSearchCard != null)
                {
                    this.nowSearchCard.HideSearchFrame();
                }
            }

            this.nowSearchCard = targetCard;
            this.statusPanel.UpdateSelectCardStatus(this.nowSearchCard);
        }
    }

    /// <summary>
    /// 遠視スコープで取得したオーダー情報をセットする.
    /// </summary>
    /// <param name="orderRes">敵の隊列セット.</param>
    public void SetRivalOrder(TeamBattleRivalUnitOrder[] orderRes)
    {
        var cards = new List<PerforMatchBattleCard>();
        for (int i = 0, index = 0; i < GroupCount; i++)
        {
            var order = new TeamBattleRivalUnitOrder[PositionCount];
            for (int j = 0; j < PositionCount; j++, index++)
            {
                // The same group-then-position ordering rule as in Initialize applies to the
                // scouting order.
                if (orderRes[index].group == i + 1 &&
                    orderRes[index].position == j + 1)
                {
                    order[j] = orderRes[index];
                }
            }

            // Each group shows its selected cards for the manager's current round. A null result
            // from GetSelectedCards adds nothing.
            unitGroups[i].ShowSelectedCard(order, manager.CurRound);

            var groupCards = unitGroups[i].GetSelectedCards();
            if (groupCards != null)
            {
                cards.AddRange(groupCards);
            }
        }

        // The status totals then reflect the rival picks that scouting revealed.
        this.statusPanel.UpdateStatus(cards.ToArray(), this.TotalHP, this.TotalAtk);
    }

    /// <summary>
    /// 選んだ属性の補正かかるカードの画像を表示する.
    /// </summary>
    public void UpdateEffectFrame(LiveCardType type)
    {
        var cards = this.GetAllUnitCards();
        foreach (var card in cards)
        {
            card.UpdateEffectFrame(type);
        }
    }

    /// <summary>
    /// 属性の補正かかるカードの画像を隠す.
    /// </summary>
    public void HideEffectFrame()
    {
        var cards = this.GetAllUnitCards();
        foreach (var card in cards)
        {
            card.HideEffectFrame();
        }
    }

    /// <summary>
    /// セットされているすべてのカードを返す.
    /// </summary>
    /// <returns>相手かユーザーのセットしたユニットのカード.</returns>
    public PerforMatchBattleCard[] GetAllUnitCards()
    {
        var tempList = new List<PerforMatchBattleCard>();
        for (int i = 0; i < GroupCount; i++)
        {
            // Groups are flattened in order, starting with the first group.
            tempList.AddRange(this.unitGroups[i].UnitCards);
        }

        return tempList.ToArray();
    }

    /// <summary>
    /// 勝利マーク表示する.
    /// </summary>
    public void PlayWinMarkAnimation()
    {
        // Input is blocked here and released only when the reflection animation completes.
        InputBlocker.Instance.Block();
        this.winMark.canvasRenderer.SetAlpha(0);
        // FadeIn
        var config = new CanvasRendererFadeConfig(0.0f, 1.0f, WinMarkAnimationTime, this);
        this.winMark.canvasRenderer.FadeAlpha(config);

        // The mark starts transparent at 7 times its size, then shrinks to normal size while
        // fading in over 0.7 seconds.
        this.winMark.transform.SetLocalScale(WinMarkLargeSize);
        // On completion, iTween sends finishAnimateWinMark by name to this object.
        iTween.ScaleTo(
            this.winMark.gameObject,
            iTween.Hash(
                "scale", Vector3.one,
                "time", WinMarkAnimationTime,
                "easetype", iTween.EaseType.easeInExpo,
                "oncomplete", "finishAnimateWinMark",
                "oncompletetarget", this.gameObject
                ));
    }

    /// <summary>
    /// 勝利マークのアニメーション終了時に再生する.
    /// </summary>
    private void finishAnimateWinMark()
    {
        this.winMarkReflect.gameObject.SetActive(true);
        // The reflection fades from half alpha to zero while growing to scale 7 over 0.3 seconds.
        var config = new CanvasRendererFadeConfig(0.5f, 0.0f, WinMarkReflectAnimationTime, this);
        this.winMarkReflect.canvasRenderer.FadeAlpha(config);
        // oncomplete sends "Release" to the InputBlocker's object, ending the block started in
        // PlayWinMarkAnimation.
        iTween.ScaleTo(
            this.winMarkReflect.gameObject,
            iTween.Hash(
                "scale", new Vector3(WinMarkLargeSize, WinMarkLargeSize, WinMarkLargeSize),
                "time", WinMarkReflectAnimationTime,
                "easetype", iTween.EaseType.linear,
                "oncomplete", "Release",
                "oncompletetarget", InputBlocker.Instance.gameObject
                ));
    }
}
