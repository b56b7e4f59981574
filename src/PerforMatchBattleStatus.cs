/*
 * Shows the team-total HP and attack numbers, the selected card's HP and attack, and the selected
 * card's name on the formation panel. Initialize sets every number to zero and picks the
 * background and label sprites by team type. Afterwards, UpdateStatus writes the team totals, and
 * UpdateSelectCardStatus writes or clears the figures for one card.
 */
using System.Collections.Generic;
using Donuts.Network;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 編成画面でのステータスを表示するクラス.
/// </summary>
public class PerforMatchBattleStatus : MonoBehaviour
{
    /// <summary>
    /// ImageStringのリストインデックス.
    /// </summary>
    private enum ImageIndex
    {
        /// <summary>
        /// These values index both ImageString arrays: Atk is slot 0 and Hp is slot 1, so each
        /// array needs at least two entries in that order.
        /// </summary>
        Atk,
        Hp,
    }

    /// <summary>部隊ステータスの数値.</summary>
    [SerializeField]
    private ImageString[] unitStatusString;

    /// <summary>選択したカードのステータスの数値.</summary>
    [SerializeField]
    private ImageString[] selectStatusString;

    /// <summary>部隊の名前テキスト.</summary>
    [SerializeField]
    private Text cardName;

    /// <summary>部隊ステータスの背景.</summary>
    [SerializeField]
    private Image unitStatusBg;

    /// <summary>部隊ステータスの背景スプライト.</summary>
    [SerializeField]
    private Sprite[] unitStatusBgSprites;

    /// <summary>部隊ステータスの合計テキスト.</summary>
    [SerializeField]
    private Image textTotal;

    /// <summary>部隊ステータスの合計テキストスプライト.</summary>
    [SerializeField]
    private Sprite[] textTotalSprites;

    /// <summary>部隊ステータスのキャラテキスト.</summary>
    [SerializeField]
    private Image textChar;

    /// <summary>部隊ステータスのキャラテキストスプライト.</summary>
    [SerializeField]
    private Sprite[] textCharSprites;

    /// <summary>現在いるStringIndex.</summary>
    private ImageIndex stringIndex;

    /// <summary>
    /// マスターデータからカードを検索するための辞書.
    /// </summary>
    private Dictionary<int, List<CardMaster>> dic = new Dictionary<int, List<CardMaster>>();

    /// <summary>
    /// PerforMatchBattleStatusの初期化.
    /// </summary>
    /// <param name="teamType">TeamType ID.</param>
    public void Initialize(long teamType)
    {
        // Each ImageString gets its display type before its first text is set.
        unitStatusString.ForEach(n => n.Initialize(ImageString.Type.LiveStageUnit));
        unitStatusString.ForEach(n => n.SetText(0));
        selectStatusString.ForEach(n => n.Initialize(ImageString.Type.LiveStageUnit));
        selectStatusString.ForEach(n => n.SetText(0));

        // Team types are 1-based, so team type 1 uses the first sprite of each array.
        unitStatusBg.sprite = unitStatusBgSprites[teamType - 1];
        textTotal.sprite = textTotalSprites[teamType - 1];
        textChar.sprite = textCharSprites[teamType - 1];

        cardName.text = string.Empty;
    }

    /// <summary>
    /// 編成パネル.
    /// </summary>
    /// <param name="cardList">編成パネルのカードリスト.</param>
    public void UpdateStatus(PerforMatchBattleCard[] cardList, long totalHp, long totalAtk)
    {
        // The totals are written as given; the caller computes them.
        unitStatusString[(int)ImageIndex.Hp].SetText(totalHp);
        unitStatusString[(int)ImageIndex.Atk].SetText(totalAtk);

        if (cardList.Length == PerforMatchBattleUnitPanel.MaxStack)
        {
            var cards = new PerforMatchBattleCard[PerforMatchBattleUnitPanel.MaxStack];

            for (int i = 0; i < cardList.Length; i++)
            {
                cards[i] = cardList[i];
            }
        }
    }

    /// <summary>
    /// 編成パネルで選んだカードの情報に更新.
    /// </summary>
    /// <param name="card">編成パネルで選んだカード.</param>
    public void UpdateSelectCardStatus(PerforMatchBattleCard card)
    {
        // Null clears the selection display: both numbers go to zero and the name goes to empty.
        if (card == null)
        {
            selectStatusString.ForEach(n => n.SetText(0));
            cardName.text = string.Empty;
            return;
        }

        selectStatusString[(int)ImageIndex.Hp].SetText(card.Hp);
        selectStatusString[(int)ImageIndex.Atk].SetText(card.Atk);
        cardName.text = card.Name;
    }
}
