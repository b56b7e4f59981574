/*
 * Shows one dormitory slot with its card count, and lets the user buy it, extend it, or move to
 * it. Buy and extend both check the player's coin balance and confirm. They then send a
 * coin-changing request whose response is copied into the row's record and the player status,
 * before the scroll list redraws its nodes. The move button either passes the dormitory to the
 * idol list scene's card move or opens that dormitory's idol list, depending on the manager's move
 * mode. Drawing happens in UpdateData, not ChangeData.
 */
using Donuts;
using Donuts.Common;
using Donuts.Master;
using Donuts.Network;
using Donuts.SceneLoadParameter;
using UnityEngine;
using UnityEngine.UI;
using System;

public class DormitoryListNode : ListNodeBase<DormitoryListData, DormitoryListManager, DormitoryScrollList>
{
    [SerializeField]
    Text name;
    [SerializeField]
    Text cardNum;
    [SerializeField]
    Color defaultTextColor;
    [SerializeField]
    Color maxTextColor;
    [SerializeField]
    Color defaultOutlineColor;
    [SerializeField]
    Color maxOutlineColor;
    [SerializeField]
    GameObject cover;
    [SerializeField]
    Button buyButton;
    [SerializeField]
    Button extendButton;
    [SerializeField]
    Button moveButton;

    void Start()
    {
        buyButton.AddTapSE();
        buyButton.onClick.AddListener(() =>
        {
            purchaseConfirm(MessageID.DormitoryBuyConfirm, () =>
            {
                purchase<NetworkModel.ResDormitoryAdd>(MessageID.DormitoryBuyResult);
            });
        });
        extendButton.AddTapSE();
        extendButton.onClick.AddListener(() =>
        {
            purchaseConfirm(MessageID.DormitoryExtendConfirm, () =>
            {
                purchase<NetworkModel.ResDormitoryExtend>(MessageID.DormitoryExtendResult);
            });
        });
        moveButton.AddTapSE();
        moveButton.onClick.AddListener(() =>
        {
            var d = Data.Data;
            if (listManager.IsMoveMode)
            {
                // In move mode, the target dormitory's id, name and counts go to the idol list
                // scene manager already in the scene.
                FindObjectOfType<IdolListSceneManager>().MoveCards(d.userDormitoryId, d.name, d.cardNum, d.maxNum);
            }
            else
            {
                var param = new IdolListLoadParameter(d.userDormitoryId);
                SceneManager.Instance.LoadScene(Scene.IdolList, param, false, true);
            }
        });
        // Move mode is read once per node, in Start, to relabel the move button.
        if (listManager.IsMoveMode)
        {
            moveButton.GetComponentInChildren<Text>().text = MessageManager.GetMessage(MessageID.ButtonLabelMove);
        }
    }

    public override void ChangeData(int dataId, IListData data)
    {
        Data = data as DormitoryListData;
        base.ChangeData(dataId, data);
    }

    public override void UpdateData()
    {
        if (Data == null)return;
        var d = Data.Data;

        name.text = d.name;
        cardNum.text = d.cardNum + "/" + d.maxNum;
        // The count text and all its Outline effects switch to the max colours when the dormitory
        // is full, for example at 20/20.
        cardNum.color = d.cardNum != d.maxNum ? defaultTextColor : maxTextColor;
        var outlineColor = d.cardNum != d.maxNum ? defaultOutlineColor : maxOutlineColor;
        cardNum.GetComponentsInChildren<Outline>().ForEach(o => o.effectColor = outlineColor);

        // A userDormitoryId of 0 marks a slot with no dormitory yet, and that slot is shown under
        // the cover.
        cover.SetActive(d.userDormitoryId == 0);
        // Extend is offered only when the record's price is positive.
        extendButton.gameObject.SetActive(d.price > 0);
        // The move button is disabled for the dormitory that is currently shown.
        moveButton.interactable = listManager.CurrentDormitoryId != Data.Data.userDormitoryId;
        // A slot can be bought only when the previous slot holds a dormitory; for example, node 3
        // is buyable only if node 2's id is above 0. DataId 0 is never buyable, and the && check
        // keeps GetData(-1) from being called.
        buyButton.interactable = DataId > 0 && listManager.GetData(DataId - 1).Data.userDormitoryId > 0 ;
    }
    /// <summary>
    /// Both popups use the price from this row's record. onTapYes can run only from the confirm
    /// popup, never from the coin-shortage popup.
    /// </summary>
    void purchaseConfirm(MessageID message,Action onTapYes)
    {
        var coin = Player.Instance.UserStatus.coin;
        var price = Data.Data.price;
        // With too few coins, the popup offers to open the coin purchase scene instead of
        // confirming; for example, 50 coins against a price of 100 takes this branch.
        if (coin < price)
        {
                BasePopUp<SimplePopup>.CreateInstance(popup => {
                        popup.AddTopInformation(MessageID.GachaErrorCoinShortage);
                        popup.AddButton(
                            MessageID.ButtonLabelYes, () => {
                            SceneManager.Instance.LoadScene(Scene.CoinPurchase, null, false, false);
                            },
                            MessageID.ButtonLabelNo);
                        }, PopUpAlphaType.Light);
        }
        else
        {
            BasePopUp<SimplePopup>.CreateInstance(popup => {
                    popup.AddTitle();
                    popup.AddTopInformation(message, price, Data.Data.name);
                    // Shows the balance before and after the purchase; for example, 300 coins and
                    // a price of 100 show 300 then 200.
                    popup.AddBeforeAfterArea(PopupPartBeforeAfter.Type.Coin, coin, coin - price, string.Empty);
                    popup.AddButton(MessageID.ButtonLabelYes, onTapYes,
                        MessageID.ButtonLabelNo);
                    }, PopUpAlphaType.Light);

        }
    }

    /// <summary>
    /// T must derive from ResChangeCoinBase, so the response carries the userStatus copied below.
    /// </summary>
    void purchase<T>(MessageID message) where T : NetworkModel.ResChangeCoinBase
    {
        var request = ApiClient.Instance.MakeRequest<T>();
        request.OnSuccess += res => {
            // Matching response properties overwrite this row's record in place, and userStatus
            // updates the player's coins. All nodes then redraw, because a neighbour's buy button
            // depends on this slot's id.
            Copier.CopyProperty(res, Data.Data);
            Copier.CopyProperty(res.userStatus, Player.Instance.UserStatus);
            scrollList.UpdateAllNode();
            // The message is built after the copy, so it names the dormitory by its updated name.
            SimplePopup.OkMessageWindow(MessageManager.GetMessage(message, Data.Data.name));
        };
        StartCoroutine(request.Connect());
    }
}
