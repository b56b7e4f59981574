/*
 * Scenario release paid with an item, where ContentId is the item id and Num is the count.
 * CanRelease compares the held count with Num. The confirm popup shows counts before and after
 * payment and runs the caller's callback on Yes, and the shortage popup links to the shop when a
 * shop entry with DeleteFlg 0 sells the item.
 */
using System;
using UnityEngine;

public class ScenarioItemReleaseMaster : ScenarioReleaseMaster
{
    public override int ReleaseSpriteIndex
    {
        get
        {
            return this.ContentId;
        }
    }

    protected override string getMessage(string episodeName)
    {
        MessageID id = MessageID.ScenarioReleaseConfirmUseItem;
        return MessageManager.GetMessage(id, this.itemMaster.ItemName, this.Num, episodeName);
    }

    /// <summary>
    /// The item row is looked up again on each access and is not cached.
    /// </summary>
    private ItemMaster itemMaster
    {
        get
        {
            return ItemMaster.GetByPK(this.ContentId);
        }
    }

    public override bool CanRelease()
    {
        return Player.Instance.GetItemNum(this.ContentId) >= this.Num;
    }

    public override void ShowConfirmPopup(PlayableEpisodeListData data, Action callback = null)
    {
        BasePopUp<SimplePopup>.CreateInstance(popup =>
            {
                popup.AddTopInformation(this.getMessage(data.Title), 24);
                var existNum = Player.Instance.GetItemNum(this.ContentId);
                // Display only and nothing is consumed here; for example, 3 held with Num 1 shows
                // 3 to 2.
                var afterItemNum = existNum - this.Num;
                popup.AddBeforeAfterArea(PopupPartBeforeAfter.Type.EpKey, existNum, afterItemNum);

                popup.AddButton(
                    MessageID.ButtonLabelYes,
                    callback,
                    MessageID.ButtonLabelNo);
            },
            PopUpAlphaType.Light);
    }

    public override void ShowShortagePopup()
    {
        BasePopUp<SimplePopup>.CreateInstance(popup =>
            {
                popup.AddTopInformation(MessageID.ScenarioReleaseItemShortage, this.itemMaster.ItemName);

                // Only shop rows with DeleteFlg 0 count; the first match supplies the shop to
                // open, and with no match only an OK button appears.
                var shopMaster = ShopItemMaster.Find(m => m.ItemId == this.itemMaster.ItemId && m.DeleteFlg == 0);
                if (shopMaster != null)
                {
                    popup.AddButton(
                        MessageID.ButtonLabelPurchase, () =>
                        {
                            // The shop row's category is cast to ItemCategory to choose the shop
                            // page.
                            var param = new ShopLoadParameter((ItemCategory)shopMaster.ShopCategory);
                            SceneManager.Instance.LoadScene(Scene.Shop, param);
                        });
                }
                else
                {
                    popup.AddButton(
                        MessageID.ButtonLabelOK);
                }
            },
            PopUpAlphaType.Light);
    }
}
