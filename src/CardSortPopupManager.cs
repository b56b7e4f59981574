/*
 * Builds the sort popup: one node per CardOrder valid for the category, plus ascending and
 * descending buttons, all editing a CardSortState. Each node stores an integer value and, when
 * tapped, updates stateInPopup and then calls UpdateSetting through its own manager reference.
 * UpdateSetting disables whichever button matches the current setting, so the chosen order and
 * direction appear as the non-tappable ones.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;
using Donuts;

/// <summary>
/// [共通文言] カードソートポップアップマネージャ
/// </summary>
public class CardSortPopupManager : CardSortFilterPopupManagerBase
{
    /// <summary>
    /// 並び替え対象表示文言ボタン
    /// </summary>
    [SerializeField]
    private CardSortNodeInPopup sortNodeBase;

    /// <summary>
    /// 昇順ボタン
    /// </summary>
    [SerializeField]
    private CardSortNodeInPopup ascButton;

    /// <summary>
    /// 降順ボタン
    /// </summary>
    [SerializeField]
    private CardSortNodeInPopup descButton;

    private CardSortState stateInPopup;

    private List<CardSortNodeInPopup> sortNodeList;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="category">カテゴリ情報</param>
    /// <param name="onDecide">デシジョンボタンを押した場合のアクション</param>
    /// <param name="onCancel">キャンセルボタンを押した場合のアクション</param>
    public override void Initialize<T>(SortFilterCategory category, Action<T> onDecide, Action onCancel)
    {
        stateInPopup = new CardSortState(category);

        var sortCategory = GameUtility.GetEnumValues<CardOrder>().Where(i => CardOrderExtension.GetCategory(i).Contains(category));
        sortNodeList = sortCategory.Select(item =>
        {
            CardOrder order = item;
            var node = Instantiate(sortNodeBase);
            node.transform.SetParent(sortNodeBase.transform.parent);

            // ノードの初期化
            node.Initialize(
                (int)order,
                () => { stateInPopup.ActiveSetting.OrderCondition = order; }
                );

            // 表示文言設定
            node.SetText(CardOrderExtension.GetText(order));

            return node;
        }).ToList();

        // Ascending is value 1 and descending 0, matching how UpdateSetting turns IsAsc into an
        // int.
        ascButton.Initialize(1, () => stateInPopup.ActiveSetting.IsAsc = true);
        descButton.Initialize(0, () => stateInPopup.ActiveSetting.IsAsc = false);

        // リセット処理
        Action onReset = () =>
        {
            // Reset swaps in a new state and redraws; the node list is kept, so only interactable
            // flags and labels change.
            stateInPopup = new CardSortState(category, false);
            UpdateSetting();
        };

        // 初期化
        UpdateSetting();

        // 汎用処理
        initializeBase(MessageID.PopupLabelSort, () => onDecide((T)(object)stateInPopup), onCancel, onReset);
    }

    /// <summary>
    /// 現在の設定を反映する
    /// </summary>
    public void UpdateSetting()
    {
        CardOrder order = stateInPopup.ActiveSetting.OrderCondition;
        sortNodeList.ForEach(n => n.SetInteractable((int)order));

        // With IsAsc true the value is 1, making ascButton non-interactable and descButton
        // tappable; false does the reverse.
        int isAscending = stateInPopup.ActiveSetting.IsAsc ? 1 : 0;
        ascButton.SetInteractable(isAscending);
        descButton.SetInteractable(isAscending);

        // Direction labels follow the selected order, so they change whenever a different order is
        // chosen.
        ascButton.SetText(order.GetAscText());
        descButton.SetText(order.GetDescText());
    }
}
