/*
 * Holds one item row's state and decides what its button shows and does. Create<T> builds a
 * subclass instance for a master record, with the owned count read from Player;
 * UpdateCurrentItemNum rereads that count. ChangeButton and OnTap share the rule that zero owned
 * means the shop. Otherwise OnTap calls buttonAction, which loads targetScene. Subclasses override
 * targetScene, buttonAction, ChangeButton or OnTap to change this.
 */
using System.Linq;
using NetworkModel;

/// <summary>
/// アイテムのリスト用データ
/// </summary>
public abstract class ItemListData : IListData
{
    /// <summary>
    /// 選択可能かどうか
    /// </summary>
    public bool IsSelectable { get; set; }

    /// <summary>
    /// 選択中(使用対象)かどうか
    /// </summary>
    public bool IsSelected { get; set; }

    /// <summary>
    /// 注目されているかどうか
    /// </summary>
    public bool IsPickuped { get; set; }

    /// <summary>
    /// 現在の持っている数
    /// </summary>
    public long CurrentItemNum { get; private set; }

    /// <summary>
    /// マスターデータ
    /// </summary>
    public ItemMaster Master { get; private set; }

    /// <summary>
    /// タップ時の遷移先Scene
    /// </summary>
    protected virtual Scene targetScene => Scene.None;

    public static ItemListData Create<T>(ItemMaster master) where T : ItemListData,new()
    {
        var data = new T();
        data.IsSelected = false;
        data.IsPickuped = false;
        data.Master = master;
        data.CurrentItemNum = Player.Instance.GetItemNum(master.ItemId);
        return data;
    }

    /// <summary>
    /// 現在の所持数を更新
    /// </summary>
    public void UpdateCurrentItemNum()
    {
        CurrentItemNum = Player.Instance.GetItemNum(Master.ItemId);
    }

    /// <summary>
    /// ボタンの状態の更新
    /// </summary>
    /// <param name="button"></param>
    public virtual void ChangeButton(CanvasButton button)
    {
        if (CurrentItemNum <= 0)
        {
            // With none owned, an active shop entry (DeleteFlg 0) for this item enables a
            // shop-purchase label. Without one the button is disabled but keeps the Use label.
            var shopItemMasters = ShopItemMaster.FindAll(m => m.ItemId == Master.ItemId && m.DeleteFlg == 0);
            if (shopItemMasters.Any())
            {
                button.Enable();
                button.SetType(MessageID.ButtonLabelPurchaseInShop);
            }
            else
            {
                button.Disable();
                button.SetType( MessageID.ButtonLabelUse);
            }
        }
        else
        {
            button.Enable();
            button.SetType( MessageID.ButtonLabelUse);
        }
    }

    public virtual void OnTap(ItemListManager listManager)
    {
        if (CurrentItemNum <= 0)
        {
            // ショップに遷移
            var param = new ShopLoadParameter((ItemCategory)Master.ItemCategory);
            // The shop opens on this item's category.
            SceneManager.Instance.LoadScene(Scene.Shop, param);
        }
        else
        {
            buttonAction(listManager);
        }
    }

    protected virtual void buttonAction(ItemListManager listManager)
    {
        // The base targetScene is Scene.None; subclasses supply the real destination.
        SceneManager.Instance.LoadScene(targetScene);
    }
}
