/*
 * Base menu node for gacha-style menus. For each item it builds a group of payment buttons, an
 * optional web-view button and a banner texture. SetData takes the shared resource balances from
 * the scene and clones the button group template. UpdateData then queues the texture loads and
 * calls the subclass hook createButtons, which is meant to call createButton for each payment
 * option. createButton decides whether a button runs its callback, opens the coin purchase popup
 * or is disabled, and it records the action the scene's banner runs when tapped.
 */
using System;
using System.Collections.Generic;
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ガチャ的なメニュー画面（ふつーのガチャとスカウトなど）のメニューノードの親クラス
/// </summary>
public abstract class GachaLikeMenuNodeBase : TabListMenuNode {
  [SerializeField] protected GameObject buttonGroupBase;

  [SerializeField] protected Button buttonBase;

  [SerializeField] protected Button webViewButtonBase;

  /// <summary>
  /// シートの通貨画像
  /// </summary>
  [SerializeField] public Sprite StatusSprite;

  protected GameObject buttonGroup;

  /// <summary>
  /// 押した時に支払いに使われるリソース
  /// </summary>
  public PaymentType Type { get; protected set; }

  /// <summary>
  /// 支払い時のキー：resourceNum取得用のキーとしても使われる
  /// チケットであれば商品名、コイン系であればそのままPaymentType.ToString()になる
  /// </summary>
  public string PaymentKey { get; protected set; }

  /// <summary>
  /// ガチャバナーのタップ時のアクション
  /// 無料ならチケットを使用して実行、ポイント不足であればコイン購入に飛ぶ
  /// </summary>
  public Action BannerTapped { get; protected set; }

  /// <summary>
  /// webviewのタップされたら別ウインドウのwebviewが開くボタン
  /// </summary>
  public Button WebViewButton { get; protected set; }

  /// <summary>
  /// ガチャバナーの画像
  /// </summary>
  public Texture2D BannerTexture { get; protected set; }

  private PaymentType bannerTapType;

  protected Dictionary<string, long> resourceNum;

  private TaskQueue task;

  public override void SetData(TabListSceneBase manager, TaskQueue task, TabListMenuData data, int index) {
    // The manager must be a GachaLikeSceneBase. resourceNum points to the scene's own dictionary,
    // so later balance changes there show here.
    resourceNum = (manager as GachaLikeSceneBase).ResourceNum;
    this.task = task;
    base.SetData(manager, task, data, index);
    var gachaData = data as GachaLikeItem;

    // Items that are not GachaLikeItem get only the base node setup, and buttonGroup stays null
    // for them.
    if(gachaData == null) {
      return;
    }

    // ボタンを全部包んでいるオブジェクトを複製
    buttonGroup = Instantiate(buttonGroupBase);
    // Passing false keeps the clone's local layout from the template instead of keeping its world
    // position.
    buttonGroup.transform.SetParent(buttonGroupBase.transform.parent, false);

    UpdateData(gachaData, task);
  }

  /// <summary>
  /// ガチャシーンが開いている時にボタンを更新させるため
  /// </summary>
  public void UpdateData(GachaLikeItem gachaData, TaskQueue task) {
    this.task = task;
    updateData(task, gachaData);

    task.EnqueueLoadTexture(gachaData.BannerPath, (tex) => {
      BannerTexture = tex;
    });

    createButtons(task, gachaData);

    // webviewがセットされていれば、開くボタンを作る
    if(!string.IsNullOrEmpty(gachaData.url)) {
      // On a repeat UpdateData, the previous web-view button is destroyed, so the node keeps one
      // at a time.
      if(WebViewButton != null) {
        Destroy(WebViewButton.gameObject);
      }
      WebViewButton = Instantiate(webViewButtonBase);
      WebViewButton.transform.SetParent(buttonGroup.transform);
      // This path gets ".png" appended, while the banner, deco and menu paths are passed as given.
      task.EnqueueLoadTexture(gachaData.WebViewButtonPath + ".png", (tex) => {
        WebViewButton.image.sprite = tex.ToSprite();
      });
      WebViewButton.onClick.AddListener(() => {
        SingletonMonoBehaviour<WebViewManager>.Instance.Open(gachaData.url, string.Empty);
      });
      WebViewButton.gameObject.SetActive(true);
    }
  }

  /// <summary>
  /// UpdateData時に呼び出されるメソッド。
  /// 通貨により使うボタンやそのボタンをタップしたときの行動を作る
  /// </summary>
  protected virtual void createButtons (TaskQueue task, TabListMenuData data) {}

  public override void SetActive(bool isActive) {
    // buttonGroup exists only if SetData received a gacha item.
    if(buttonGroup != null) {
      buttonGroup.SetActive(isActive);
    }
    base.SetActive(isActive);
  }

  /// <summary>
  /// ボタンを生成する
  /// コインの額不足ならコイン購入に飛び、それ以外の不足なら押せない
  /// </summary>
  protected Button createButton(string buttonText, string decoPath, string paymentKey, PaymentType type, long usePoint, Action callback) {
    var instanceButton = Instantiate(buttonBase);
    instanceButton.transform.SetParent(buttonGroup.transform);
    instanceButton.GetComponentInChildren<Text>().text = buttonText;
    instanceButton.gameObject.SetActive(true);
    instanceButton.AddTapSE();

    if(!string.IsNullOrEmpty(decoPath)){
      task.EnqueueLoadTexture(decoPath, (tex) => {
        var deco = instanceButton.transform.GetChild(0).GetComponent<Image>();
        deco.sprite = tex.ToSprite();
        deco.SetNativeSize();
      });
    }

    // 残高不足で押せない場合はコイン購入に飛ぶ
    if(resourceNum[paymentKey] < usePoint) {
      // paymentKey must be a key in resourceNum, or the indexer throws. With a balance of 50 and a
      // cost of 300, a Coin or PaidCoin button opens the purchase popup, while a ticket button is
      // simply disabled.
      if(type == PaymentType.Coin || type == PaymentType.PaidCoin){
        instanceButton.onClick.AddListener(showCoinPurchasePopup);
        // A shortfall only claims the banner action when nothing has claimed it yet, so an
        // affordable option created earlier keeps it.
        if(BannerTapped == null){
          BannerTapped = showCoinPurchasePopup;
        }
      }else{
        instanceButton.interactable = false;
      }
      return instanceButton;
    }

    instanceButton.onClick.AddListener(() => {
      callback();
    });

    // 現状チケットで引くものがあるのであればそれを優先する
    // 引ける支払い方法が複数あるガチャで最初にバナーをタップしたときにお得意なボタンの行動を
    // とってもらうために記述するようになった
    if (bannerTapType != PaymentType.Ticket) {
      // Until a ticket button claims the banner, each affordable button overwrites the banner
      // action. After that, later buttons leave it alone. For affordable buttons created as Coin,
      // Ticket, PaidCoin, the banner runs the Ticket callback.
      BannerTapped = callback; // そのボタンの行動をバナータップ時に行えるようにセットする
      bannerTapType = type;
    }

    return instanceButton;
  }

  protected void showCoinPurchasePopup() {
    // Yes loads the coin purchase scene; No has no action.
    BasePopUp<SimplePopup>.CreateInstance((popup) => {
      popup.AddTopInformation(MessageID.GachaErrorCoinShortage);
      popup.AddButton(MessageID.ButtonLabelYes, () => {
        SceneManager.Instance.LoadScene(Scene.CoinPurchase);
      }, MessageID.ButtonLabelNo, null);
    }, PopUpAlphaType.Light);
  }
}
