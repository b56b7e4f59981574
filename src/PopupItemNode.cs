/*
 * Shows one item row in a popup. ChangeData fills the image, name, description and counts. Start
 * checks whether the item is sold in a shop entry not flagged deleted, then wires the buy button
 * to a popup offering the shop in the item's category and the use button to the manager's
 * OnSelect. updateData sets the use button from the player's current count and shop availability.
 */
using Donuts;
using Donuts.Common;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

public class PopupItemNode : ListNodeBase<ItemListData, PopupItemListManager, PopupItemScrollList>
{
    #region インスペクタのフィールド

    /// <summary>
    /// 画像
    /// </summary>
    [SerializeField]
    private RawImage itemImage = null;

    /// <summary>
    /// 名前
    /// </summary>
    [SerializeField]
    private Text itemName = null;

    /// <summary>
    /// 説明
    /// </summary>
    [SerializeField]
    private Text itemDescription = null;

    /// <summary>
    /// 現在保有数
    /// </summary>
    [SerializeField]
    private Text curItemNumber = null;

    /// <summary>
    /// 最大所持数
    /// </summary>
    [SerializeField]
    private Text maxItemNumer = null;

    /// <summary>
    /// 使用ボタン
    /// </summary>
    [SerializeField]
    private Button useButton = null;

    /// <summary>
    /// 購入ボタン
    /// </summary>
    [SerializeField]
    private Button buyButton = null;
    #endregion

    #region フィールド

    /// <summary>
    /// Stays false until Start runs; set once from the item data present at that time.
    /// </summary>
    private bool canBuyItem;

    #endregion

    #region Unity Event Functions

    private void Start()
    {
        this.IsSelectable = true;

        // Start reads Data, so ChangeData must have assigned it before Start runs.
        this.canBuyItem = MasterBase<ShopItemMaster>.Find(m => m.ItemId == this.Data.Master.ItemId && m.DeleteFlg == 0) != null;

        ButtonExtension.AddTapSE(this.buyButton);
        this.buyButton.onClick.AddListener(() =>
            {
                BasePopUp<SimplePopup>.CreateInstance((popup) =>
                    {
                        popup.AddTopInformation(MessageID.NoItemGoShop, this.Data.Master.ItemName);
                        var p = new ShopLoadParameter((ItemCategory)this.Data.Master.ItemCategory, null);
                        // "Yes" loads the shop scene for the item's category; "No" closes without
                        // action.
                        popup.AddButton(MessageID.ButtonLabelYes, () => SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.Shop, p), MessageID.ButtonLabelNo, null);
                    },PopUpAlphaType.Light);
            });

        this.buyButton.gameObject.SetActive(this.canBuyItem);

        ButtonExtension.AddTapSE(this.useButton);
        this.useButton.onClick.AddListener(() =>
            {
                // Relies on OnSelect having been set through the manager's MakeList.
                this.listManager.OnSelect.Invoke(this.Data);
            });

        // Called again here because any earlier ChangeData ran while canBuyItem was still false.
        this.updateData();
    }

    private void updateData()
    {
        // Examples: count 0 with a shop entry hides the use button (buy shows instead); count 0
        // without a shop entry shows it disabled; count 3 shows it enabled.
        var num = Player.Instance.GetItemNum(this.Data.Master.ItemId);
        this.curItemNumber.text = num.ToString();

        var can = num > 0;
        this.useButton.gameObject.SetActive(can || !this.canBuyItem);
        this.useButton.interactable = can;
    }

    #endregion
    #region 公開メソッド

    /// <summary>
    /// 与えられるデータが更新された場合
    /// </summary>
    /// <param name='dataId'>
    /// Data identifier.
    /// </param>
    /// <param name='iData'>
    /// I data.
    /// </param>
    public override void ChangeData(int dataId, IListData iData)
    {
        this.Data = (ItemListData)iData;

        SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(this.Data.Master.GetItemFileName(), (t) => this.itemImage.texture = t, 1f);

        this.itemName.text = this.Data.Master.ItemName;
        this.itemDescription.text = this.Data.Master.Description;
        // updateData overwrites this label with the player's live count just below.
        this.curItemNumber.text = this.Data.CurrentItemNum.ToString();
        this.maxItemNumer.text = this.Data.Master.MaxNum.ToString();

        this.updateData();
        base.ChangeData(dataId, iData);
    }

    #endregion
}
