/*
 * Shows one lesson ticket row. Initialize reads the item master, fills in the icon, name,
 * description and maximum count, and wires buy and use buttons that each open a yes/no popup. Yes
 * on buy loads the shop at the recovery category. Yes on use sends the use-item request; on
 * success the local item count and ticket total are updated, the caller's callback runs and the
 * row redraws.
 */
using System;
using Donuts;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// レッスンチケットの要素表現。
/// </summary>
public class LessonTicketNode : MonoBehaviour
{
    [SerializeField]
    private RawImage itemImage;

    [SerializeField]
    private Text itemName;

    [SerializeField]
    private Text itemDescription;

    [SerializeField]
    private Text curItemNumber;

    [SerializeField]
    private Text maxItemNumer;

    [SerializeField]
    private Button useButton;

    [SerializeField]
    private Button buyButton;

    private ItemMaster master;

    private Action onRecovery;

    /// <summary>
    /// ショップで購入できるアイテムかどうか。
    /// </summary>
    private bool canBuyItem;

    /// <summary>
    /// 初期化。
    /// </summary>
    public void Initialize(int itemId, Action onRecovery)
    {
        master = ItemMaster.GetByPK(itemId);

        this.onRecovery = onRecovery;

        ResourceManager.Instance.LoadTexture(master.GetItemFileName(), t => itemImage.texture = t, 1.0f);
        itemName.text = master.ItemName;
        itemDescription.text = master.Description;
        maxItemNumer.text = master.MaxNum.ToString();

        // An item counts as buyable when a shop entry exists for it with DeleteFlg 0.
        canBuyItem = MasterBase<ShopItemMaster>.Find(m => m.ItemId == master.ItemId && m.DeleteFlg == 0) != null;

        #region ITEMS_BUTTON_EVENTS

        // 購入ボタン設定
        buyButton.AddTapSE();
        buyButton.onClick.AddListener(() => {
            BasePopUp<SimplePopup>.CreateInstance((popup) => {
                popup.AddTopInformation(MessageID.NoItemGoShop, master.ItemName);
                popup.AddButton(MessageID.ButtonLabelYes,
                    () => SceneManager.Instance.LoadScene(Scene.Shop, new ShopLoadParameter(ItemCategory.Recovery)),
                    MessageID.ButtonLabelNo);
            }, PopUpAlphaType.Light);
        });

        // 使用ボタン設定
        useButton.AddTapSE();
        useButton.onClick.AddListener(() => {
            BasePopUp<SimplePopup>.CreateInstance((popup) => {
                
                popup.AddTopInformation(MessageID.SelectItemUseConfirm, master.ItemName);
                popup.AddButton(MessageID.ButtonLabelYes, useItemConnection, MessageID.ButtonLabelNo);
            }, PopUpAlphaType.Light);
        });

        #endregion

        // 最初の表示更新処理。
        updateData();
    }

    /// <summary>
    /// 表示更新。
    /// </summary>
    private void updateData()
    {
        long curItemNum = Player.Instance.GetItemNum(master.ItemId);
        curItemNumber.text = curItemNum.ToString();

        bool hasItem = curItemNum > 0;
        // The use button stays visible when the player holds the item or when it can't be bought;
        // it is hidden only for a buyable item with none held.
        bool hasAction = hasItem || !canBuyItem; // 使用用or購入用ボタン有効化チェック。
        
        useButton.gameObject.SetActive(hasAction);

        // アイテムの数が最大値に達している場合は使えない。
        bool canUseItem = Player.Instance.LessonTicketNum + master.Effect <= ServerConstKey.MaxLessonTicketNum.GetValue();

        // A visible button can still be disabled: a held item that would overflow, or an unbuyable
        // item with none held.
        useButton.interactable = canUseItem && hasItem;
    }

    /// <summary>
    /// アイテム使用通信。
    /// </summary>
    private void useItemConnection()
    {
        // Sends the item id as the only parameter; usedItem runs only from the success handler.
        var request = ApiClient.Instance.MakeRequest<NetworkModel.ResUseItem>(new StringParam<long>("itemId", master.ItemId));

        request.OnSuccess += (res) => usedItem(res);

        StartCoroutine(request.Connect());
    }

    /// <summary>
    /// アイテム使用時の表現。
    /// </summary>
    private void usedItem(NetworkModel.ResUseItem res)
    {
        // Removes one used item locally and takes the ticket total from the response instead of
        // adding the effect.
        Player.Instance.ConsumeItem(res.userItem.itemId, 1);
        Player.Instance.LessonTicketNum = (int)res.ticketNum;

        BasePopUp<SimplePopup>.CreateInstance((popup) => {
            
            // The caller's callback and the row redraw run inside the popup setup, before its
            // message and button are added.
            onRecovery();

            updateData();

            popup.AddTopInformation(MessageID.SelectItemUseMessage, master.ItemName);
            popup.AddButton(MessageID.ButtonLabelOK);
        }, PopUpAlphaType.Light);
    }
}
