/// <summary>
/// 主にその他のアイテム用(プレゼント大会)
/// </summary>
public class OtherItemListData : ItemListData
{
    /// <summary>
    /// Reached only for owned items, through the base OnTap. Each listed effect type picks its own
    /// scene; unlisted types load nothing.
    /// </summary>
    protected override void buttonAction(ItemListManager listManager)
    {
        // 移動先が異なるアイテムを片付ける用
        switch ((ItemEffectType)Master.EffectType)
        {
            case ItemEffectType.VocalistPotentialUp:
                SceneManager.Instance.LoadScene(Scene.UserBattleCollectSetSelect);
                break;

            case ItemEffectType.Charisma:
                var param = new ShopLoadParameter(ItemCategory.Other);
                SceneManager.Instance.LoadScene(Scene.Shop, param);
                break;

            case ItemEffectType.ModelPotentialUp:
                SceneManager.Instance.LoadScene(Scene.EpisodeTop);
                break;
        }
    }

    public override void ChangeButton(CanvasButton button)
    {

        var type = (ItemEffectType)Master.EffectType;

        if (type == ItemEffectType.Charisma)
        {
            // Charisma items stay buyable only while below the owned cap: with MaxNum 10 and 10
            // owned, the button is disabled. Other types use the base rule.
            button.IsEnabled = CurrentItemNum < Master.MaxNum;
            button.SetType(MessageID.ButtonLabelPurchaseInShop);
        }
        else
        {
            base.ChangeButton(button);
        }
    }
}
