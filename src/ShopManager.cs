/*
 * Loads the shop main data and builds one tab row, with limited items first and item categories
 * after them, each with a matching item list. Activate switches between the limited panel and the
 * category list. It also sets the back parameter, so returning reopens the same category.
 * UpdateStatusBar keeps the coin display and the stored coin count in step.
 */
using System.Collections.Generic;
using System.Linq;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;
using UnityEngine;

/// <summary>
/// ショップマネージャー
/// </summary>
public class ShopManager : GachaLikeSceneBase
{

  /// <summary>
  /// タブタイプ
  /// </summary>
  public enum ShopType
  {
    /// <summary>
    /// 通常ショップ
    /// </summary>
    Normal = 1,

    /// <summary>
    /// リミテッドショップ
    /// </summary>
    Limited,
  }

  [SerializeField]
  private GameObject limitedShopPanel;

  [SerializeField]
  private ShopListManager shopListManager;

  /// <summary>
  /// 表示するコンテンツのID
  /// </summary>
  protected override Title firstViewId
  {
    get
    {
      return Title.Shop;
    }
  }

  /// <summary>
  /// 開始イベントハンドラ
  /// </summary>
  private void Start()
  {

    var req = this.makeSceneRequest<ResShopMain>();

    req.OnSuccess += (ResShopMain res) =>
    {
      var limitedArray = res.shopLimitedItemList ?? new ShopLimitedItem[0];
      var param = SceneManager.Instance.LoadParameter as ShopLoadParameter;
      var firstSelectCategory = param != null ? (int)param.Category : 0;
      // Tab indexes count the limited tabs first, so a found category is offset: with 2 limited
      // items and the category at index 1, firstIndex becomes 3.
      var firstIndex = res.shopCategoryList.FirstIndexOf(c => c.shopCategory == firstSelectCategory);
      // もしカテゴリの数字がおかしかったら
      if (firstIndex == -1)
      {
        // 一番最初の値
        firstIndex = 0;
      }
      else
      {
        firstIndex += limitedArray.Length;
      }

      this.setCoinDetail(res.isSale);
      this.UpdateStatusBar(Player.Instance.UserStatus.coin);

      this.coinButton.AddTapSE();
      this.coinButton.onClick.AddListener(
        () =>
        {
          SceneManager.Instance.LoadScene(Scene.CoinPurchase);
        }
      );

      this.initialize(
        new TabListMenuData[][] { limitedArray, res.shopCategoryList },
        firstIndex
      );

      // One empty list per limited tab keeps list indexes aligned with tab indexes.
      var shopListDateArray = limitedArray
        .Select(dummy => new List<ShopListData>())
        .ToList();

      shopListDateArray.AddRange(
        res.shopCategoryList.Select(c =>
          c.shopItemList
            .Select(x => new ShopListData(x))
            .ToList()
        )
      );

      this.shopListManager.SetUp(shopListDateArray);

      if (param != null && param.PreviousData != null)
      {
        // Restores earlier quantity selections as an init step; initTask.Next lets the queue
        // continue once that is done.
        this.initTask.Enqueue(
          () =>
            this.shopListManager.UpdateListForSelectQuantity(
              param.PreviousData, this.initTask.Next, param.Category
            )
        );
      }

      this.shopListManager.MakeList(() => this.startTask(), firstIndex);
    };

    StartCoroutine(req.Connect());
  }

  /// <summary>
  /// メニューのハブ
  /// </summary>
  /// <param name="node">起動元メニューノード</param>
  public override void Activate(TabListMenuNode node)
  {
    // Only category tabs are ShopMenuNode; anything else is treated as a limited tab.
    var shopMenu = node as ShopMenuNode;
    // リミテッドだったら
    if (shopMenu == null)
    {
      this.limitedShopPanel.SetActive(true);
      this.shopListManager.gameObject.SetActive(false);

      // Limited tabs clear the back parameter, while category tabs store their category so coming
      // back reopens them.
      SceneManager.Instance.ChangeBackParameter(null);

      base.Activate(node);
    }
    else
    {
      this.limitedShopPanel.SetActive(false);
      this.shopListManager.gameObject.SetActive(true);

      // node.Index counts the limited tabs too, which matches the empty lists added in Start.
      this.shopListManager.Switch(node.Index);

      var param = new ShopLoadParameter(shopMenu.Category);
      SceneManager.Instance.ChangeBackParameter(param);

			this.menu.OnPickup(node);
			this.messageBar.UpdateText(node.Data.description);
    }

    this.shopListManager.ResetBackAction();
  }

  /// <summary>
  /// ステータスバー更新
  /// </summary>
  public void UpdateStatusBar(long num)
  {
    this.ResourceNum[PaymentType.Coin.ToString()] = num;
    // Formats with thousands separators: 1234567 shows "1,234,567".
    statusNumber.text = num.ToString("#,0");
    coinAlert.AlertOn(Player.Instance.UserStatus.coinDetail);
  }
}
