/*
 * Popup that lists usable recovery items. Initialization finds the header text, list manager and
 * confirmation popup among the children. The header shows a live countdown to the next recovery,
 * and the list is built from item masters filtered by category and effect type.
 * CreateCpRecoveryItemPopup ties these together: picking an item opens the confirmation, which can
 * hide this popup or open a fresh one through the same method.
 */
using Donuts;
using Donuts.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテム使用リストのポップアップ。
/// </summary>
public class ItemUseListPopup : FlatPopup<ItemUseListPopup>
{
    private Text topInfo;
    private PopupItemListManager listManager;

    /// <summary>CP回復アイテム使用の確認ポップアップ</summary>
    private CpRecoveryItemUseConfirmPopup cpRecoveryConfirmPopup;

    protected override void initialize()
    {
        // GetComponentInChildren returns the first match, so topInfo is whichever Text comes first
        // in the hierarchy.
        topInfo = GetComponentInChildren<Text>();
        listManager = GetComponentInChildren<PopupItemListManager>();
        cpRecoveryConfirmPopup = GetComponentInChildren<CpRecoveryItemUseConfirmPopup>();
        setCloseButton(false);
    }

    /// <summary>
    /// 回復時間を表示。
    /// </summary>
    public void AddRecoveryTimeArea(GaugeManager.Type type)
    {
        bool isCharisma = type == GaugeManager.Type.Charisma;

        TimeSpan time = TimeSpan.FromSeconds(
            isCharisma ? Player.Instance.CharismaRecoverySecond : Player.Instance.EventCP.recoverySecond);

        // The recovery interval in minutes is shown as the unit in the message; 300 seconds gives
        // 5.
        double unit = time.TotalMinutes;

        // 残り時間表示を更新する処理
        Action<long> updateText = (totalTime) => {

            // Hours, Minutes and Seconds are components rather than totals, so 3725 seconds shows
            // as 1, 2 and 5.
            TimeSpan recoveryTime = TimeSpan.FromSeconds(totalTime);

            MessageID messageId = isCharisma
                ? MessageID.Charisma
                : Player.Instance.EventCP.Name;

            string text = MessageManager.GetMessage(MessageID.RecoveryTimeMinute,
                MessageManager.GetMessage(messageId), unit, recoveryTime.Hours, recoveryTime.Minutes, recoveryTime.Seconds);

            topInfo.text = text.ToRed(RedType.OnlyLast);
        };

        // The timer starts from the player's remaining time for this gauge type, with updateText
        // as the tick callback and a final callback that renders zero.
        StartCoroutine(GameUtility.UpdateTimer(Player.Instance.GetRestRecoveryTime(type), 
            updateText,
            () => updateText(0)));
    }

    /// <summary>
    /// カテゴリ対応したアイテムリストを追加。
    /// </summary>
    public void AddItemList<T>(RecoveryItemConfig itemConfig, Action<ItemListData> onSelect)
        where T : ItemListData, new()
    {
        List<ItemMaster> itemMasters = MasterBase<ItemMaster>.FindAll(m => m.ItemCategory == (int)itemConfig.Category &&
                                                                            m.EffectType == (int)itemConfig.EffectType &&
                                                                            m.DeleteFlg == 0);

        if (itemConfig.Category == ItemCategory.Recovery)
        {
            // CP回復アイテム用に、1時間と30分の個数制限を除外する
            itemMasters = itemMasters.Where(m => m.ItemId <= (int)ItemID.CP30 || Player.Instance.GetItemNum(m.ItemId) > 0)                                             
                .ToList();
        }

        // ListManager に渡す共通 Data 型に変換する。
        var datas = itemMasters.Select(c => ItemListData.Create<T>(c)).ToList();

        listManager.MakeList(datas, onSelect);
    }

    /// <summary>
    /// CP回復アイテム選択のポップアップを作成する。
    /// </summary>
    public static void CreateCpRecoveryItemPopup()
    {
        Action<ItemUseListPopup> showPopup = popup =>
        {
            // CP回復アイテムの表示設定
            RecoveryItemConfig itemConfig = new RecoveryItemConfig(ItemEffectType.Charisma);

            popup.AddRecoveryTimeArea(GaugeManager.Type.Charisma);
            popup.AddItemList<RecoveryItemListData>(itemConfig, data =>
                popup.cpRecoveryConfirmPopup.CreateInstance(data, () => popup.Hide(), CreateCpRecoveryItemPopup));

            popup.Show();
        };

        CreateInstance(showPopup, PopUpAlphaType.Light);
    }

    /// <summary>
    /// 回復アイテム画面の設定。
    /// </summary>
    public class RecoveryItemConfig
    {
        /// <summary>
        /// The defaults pick the CP message and the Recovery category, so only the effect type has
        /// to be given.
        /// </summary>
        public RecoveryItemConfig(ItemEffectType type,
            MessageID mId = MessageID.CP,
            ItemCategory category = ItemCategory.Recovery)
        {
            EffectType = type;
            Category = category;
            CpMessageId = mId;
        }

        /// <summary>
        /// アイテムの効果タイプ。
        /// </summary>
        public ItemEffectType EffectType { get; private set; }

        /// <summary>
        /// アイテムの種類に該当するメッセージID。
        /// </summary>
        public MessageID CpMessageId { get; private set; }

        /// <summary>
        /// アイテムのカテゴリ。
        /// </summary>
        public ItemCategory Category { get; private set; }
    }
}
