/*
 * Builds the card filter popup from the enum values valid for a category and keeps every toggle in
 * sync with an editable CardFilterState. Type and rarity each get a check-all button plus
 * per-value buttons, and the Other items get toggle nodes cloned from otherFilterNodeBase. Every
 * toggle writes into stateInPopup and then redraws its group from that state, so the buttons
 * always mirror the state. Reset swaps in a fresh state and redraws all groups, and the decide
 * callback hands stateInPopup to the caller.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;
using Donuts;

/// <summary>
/// [共通文言] カードフィルタリング設定ポップアップマネージャ
/// </summary>
public class CardFilterPopupManager : CardSortFilterPopupManagerBase
{
    /// <summary>
    /// 属性フィルタボタン
    /// </summary>
    [SerializeField]
    private FilterToggleButton[] typeFilters;

    /// <summary>
    /// 属性全選択ボタン
    /// </summary>
    [SerializeField]
    private CheckToggleButton typeCheckAll;

    /// <summary>
    /// レアリティフィルタボタン
    /// </summary>
    [SerializeField]
    private FilterToggleButton[] rarityFilters;

    /// <summary>
    /// レアリティ全選択ボタン
    /// </summary>
    [SerializeField]
    private CheckToggleButton rarityCheckAll;

    /// <summary>
    /// 属性ごとのソートボタンノードベース
    /// </summary>
    [SerializeField]
    private FilterToggleButton otherFilterNodeBase;

    /// <summary>
    /// リセットボタン文字コンポーネント
    /// </summary>
    [SerializeField]
    private Text resetText;

    /// <summary>
    /// ポップアップで編集する項目
    /// </summary>
    private CardFilterState stateInPopup;

    /// <summary>
    /// 表示するカテゴリ
    /// </summary>
    private SortFilterCategory category;

    /// <summary>
    /// 表示するフィルタの種類
    /// </summary>
    private IEnumerable<OtherFilterItem> otherFilterItemInCategory;

    /// <summary>
    /// その他のフィルタのトグルボタン
    /// </summary>
    private AutoInitializeDictionary<OtherFilterItem, FilterToggleButton> otherFilterNodeContainer;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="category"></param>
    /// <param name="onDecide"></param>
    /// <param name="onCancel"></param>
    public override void Initialize<T>(SortFilterCategory category, Action<T> onDecide, Action onCancel)
    {
        this.category = category;
        stateInPopup = new CardFilterState(category);

        // タイプ
        var cardTypes = GameUtility.GetEnumValues<LiveCardType>().Cast<int>();
        // All LiveCardType values are used, while rarities and Other items are limited to those
        // whose GetCategory contains this category.
        initializeTypeOrRarity(CardFilterType.Type, cardTypes, typeCheckAll, typeFilters);

        // レアリティ
        var rarities = GameUtility.GetEnumValues<Rarity>()
            .Where(r => r.GetCategory().Contains(category)).Cast<int>();
        initializeTypeOrRarity(CardFilterType.Rarity, rarities, rarityCheckAll, rarityFilters);

        // その他
        otherFilterNodeContainer = new AutoInitializeDictionary<OtherFilterItem, FilterToggleButton>();
        // This is a deferred query, so updateOtherFromSetting enumerates it again on every call.
        otherFilterItemInCategory = GameUtility.GetEnumValues<OtherFilterItem>().Where(t => t.GetCategory().Contains(category));

        foreach (var item in otherFilterItemInCategory)
        {
            // Clones are reparented under the template's parent; the template itself is never
            // added to the container.
            var node = Instantiate(otherFilterNodeBase);
            node.Initialize(isCheck =>
            {
                // A toggle writes only its own item to the state and redraws only its own node.
                updateTargetSetting(CardFilterType.Other, (int)item, isCheck);
                updateOtherFromSetting(item);
            }
            );
            node.GetComponentInChildren<Text>().text = item.GetText();
            node.transform.SetParent(otherFilterNodeBase.transform.parent);
            otherFilterNodeContainer[item] = node;
        }

        //リセット
        Action onReset = () =>
        {
            // Reset replaces the whole state object, then redraws all three groups from it using
            // the same type and rarity lists as setup.
            stateInPopup = new CardFilterState(category, false);

            updateTypeOrRarityFromSetting(CardFilterType.Type, cardTypes, typeCheckAll, typeFilters);
            updateTypeOrRarityFromSetting(CardFilterType.Rarity, rarities, rarityCheckAll, rarityFilters);
            updateOtherFromSetting();
        };

        // 初期化
        resetText.text = MessageManager.GetMessage(MessageID.ButtonLabelFilterOff);
        updateTypeOrRarityFromSetting(CardFilterType.Type, cardTypes, typeCheckAll, typeFilters);
        updateTypeOrRarityFromSetting(CardFilterType.Rarity, rarities, rarityCheckAll, rarityFilters);
        updateOtherFromSetting();
        // onDecide receives stateInPopup cast to T through object, so T must be CardFilterState or
        // one of its base types or interfaces, or the cast throws InvalidCastException.
        initializeBase(MessageID.PopupLabelFilter, () => onDecide((T)(object)stateInPopup), onCancel, onReset);
    }

    /// <summary>
    /// フィルタ項目の設定を更新する
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    /// <param name="isIn"></param>
    private void updateTargetSetting(CardFilterType type, int value, bool isIn)
    {
        stateInPopup.SetFilter(type, value, isIn);
    }

    // 属性・レアリティ用

    /// <summary>
    /// フィルタボタンの初期化
    /// </summary>
    /// <param name="type"></param>
    /// <param name="list"></param>
    /// <param name="checkButton"></param>
    /// <param name="buttons"></param>
    private void initializeTypeOrRarity(CardFilterType type, IEnumerable<int> list, CheckToggleButton checkButton, FilterToggleButton[] buttons)
    {
        // Check-all pushes its new value to every value in the list, then redraws the whole group.
        checkButton.Initialize(isCheck =>
        {
            foreach (var value in list)
            {
                updateTargetSetting(type, value, isCheck);
            }

            updateTypeOrRarityFromSetting(type, list, checkButton, buttons);
        });

        foreach (var value in list)
        {
            var v = value;
            // Buttons are indexed by the enum's integer value, so the array needs a button at each
            // such index; a value of 3 uses buttons[3] even when lower values were filtered out.
            buttons[value].Initialize(isCheck =>
            {
                updateTargetSetting(type, v, isCheck);
                updateTypeOrRarityFromSetting(type, list, checkButton, buttons);
            });
        }

    }

    /// <summary>
    /// フィルタの設定からボタンの選択状態を更新する
    /// </summary>
    private void updateTypeOrRarityFromSetting(CardFilterType type, IEnumerable<int> list, CheckToggleButton checkButton, FilterToggleButton[] buttons)
    {
        // The check-all button shows as checked when any value of the group is in the filter, not
        // only when all are.
        var check = list.Any(v => stateInPopup.Contains(type, v));
        checkButton.UpdateButton(check);

        foreach (var value in list)
        {
            var isIn = stateInPopup.Contains(type, value);
            buttons[value].SetEnable(isIn);
        }
    }
    /// <summary>
    /// フィルタの設定からそれぞれのボタンの初期化を行う
    /// </summary>
    /// <param name="item"></param>
    private void updateOtherFromSetting(OtherFilterItem item)
    {
        var isIn = stateInPopup.Contains(CardFilterType.Other, (int)item);
        otherFilterNodeContainer[item].SetEnable(isIn);
    }

    /// <summary>
    /// フィルタの設定からボタンの選択状態を更新する
    /// </summary>
    private void updateOtherFromSetting()
    {
        foreach (var item in otherFilterItemInCategory)
        {
            updateOtherFromSetting(item);
        }
    }
}
