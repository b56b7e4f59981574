/*
 * Base scene for gacha-style menus. It holds the shared resource balances and refreshes the top
 * status area and the banner whenever a node is selected. Activate shows the node's currency
 * sprite, its balance and its banner texture, points the banner at the node's BannerTapped, and
 * then lets the base class mark the selection. setCoinDetail connects the coin detail popup, but
 * does nothing during the tutorial.
 */
using System;
using System.Collections.Generic;
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ガチャ的メニュー画面のガチャ的が使っているリソーストップ部分を
/// 自動的に更新するための親クラス
/// </summary>
public abstract class GachaLikeSceneBase : TabListSceneBase {
  [SerializeField] protected Button banner;
  [SerializeField] protected Image statusFrame;
  [SerializeField] protected Text statusNumber;
  [SerializeField] protected Button coinButton;
  [SerializeField] private Button coinDetailButton;
  [SerializeField] protected CoinAlert coinAlert;
  [SerializeField] private GameObject saleBalloon;

  /// <summary>
  /// Nodes keep a reference to this same dictionary, so it must hold each node's PaymentKey before
  /// Activate or createButton reads it.
  /// </summary>
  public Dictionary<string, long> ResourceNum = new Dictionary<string, long>();

  protected void setCoinDetail(bool isSale, Func<bool> showDetailCondition = null) {
    if(SingletonBase<TutorialManager>.Instance.InTutorial) {
      return;
    }

    coinDetailButton.onClick.AddListener(delegate() {
      // A null condition means the popup always opens.
      if(showDetailCondition == null || showDetailCondition()) {
        BasePopUp<CoinDetailPopup>.CreateInstance(popup => {
          popup.ToggleSaleBalloon(isSale);
          popup.Show();
        }, PopUpAlphaType.Light);
        SoundManager.Instance.PlaySE(SE.ButtonTap);
      }
    });

    if(coinAlert != null) {
      coinAlert.AlertOn(Player.Instance.UserStatus.coinDetail);
    }

    if(saleBalloon != null) {
      saleBalloon.SetActive(isSale);
    }
  }

  public override void Activate(TabListMenuNode node) {
    var gachaNode = (GachaLikeMenuNodeBase)node;

    statusFrame.sprite = gachaNode.StatusSprite;
    statusFrame.SetNativeSize();
    // "#,0" adds group separators and drops decimals, so 1234567 shows as 1,234,567.
    statusNumber.text = ResourceNum[gachaNode.PaymentKey].ToString("#,0");

    ((RawImage)banner.targetGraphic).texture = gachaNode.BannerTexture;
    // Clearing the listeners first leaves only the current node's action on the banner.
    // BannerTapped is read at tap time, so a later change on the node still takes effect.
    banner.onClick.RemoveAllListeners();
    banner.onClick.AddListener(() => {
      if(gachaNode.BannerTapped != null) {
        gachaNode.BannerTapped();
      }
    });
    
    banner.AddTapSE();

    base.Activate(node);
  }
}
