/*
 * Ticket items lead to Gacha through the base flow, except PrizeShop tickets. Their button is
 * always enabled, reading purchase at zero owned and trade otherwise, and a tap opens the prize
 * shop for this item id whatever the count.
 */
using UnityEngine;

/// <summary>
/// チケットアイテム
/// </summary>
public class TicketItemListData : ItemListData
{
    protected override Scene targetScene
    {
        get { return Scene.Gacha; }
    }

    public override void ChangeButton(CanvasButton button)
    {
        if (Master.EffectType == (int)ItemEffectType.PrizeShop)
        {
            button.Enable();
            button.SetType(CurrentItemNum <= 0 ? MessageID.ButtonLabelPurchase : MessageID.ButtonLabelTrade);
        }
        else
        {
            base.ChangeButton(button);
        }
    }

    public override void OnTap(ItemListManager listManager)
    {
        if (Master.EffectType == (int)ItemEffectType.PrizeShop)
        {
            // 景品ショップに飛ぶ
            SceneManager.Instance.LoadScene(Scene.PrizeShop, new PrizeShopLoadParameter(RewardType.Item, Master.ItemId));
        }
        else
        {
            base.OnTap(listManager);
        }
       
    }
}
