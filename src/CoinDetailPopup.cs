/*
 * Fills the coin detail popup from the player's current status: purchase and close buttons, a
 * limit-detail button, and texts for paid stock, free coins and the next limit. ToggleSaleBalloon
 * shows or hides the sale balloon child on demand.
 */
using Donuts;
using Donuts.Common;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コイン詳細ポップアップ
/// </summary>
public class CoinDetailPopup : FlatPopup<CoinDetailPopup>
{
    /// <summary>
    /// 初期化
    /// </summary>
    protected override void initialize()
    {
        var status = SingletonBase<Player>.Instance.UserStatus;

        // コイン購入ボタン
        Button purchaseButton = this.getChild<Button>("PurchaseButton");
        purchaseButton.onClick.AddListener(() => SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.CoinPurchase));
        purchaseButton.AddTapSE();

        // Xボタン
        setCloseButton(false);

        // 購入上限詳細ボタン
        Button detailButton = this.getChild<Button>("DetailButton");
        // The limit-detail button works only while free coins exist; at zero it is left
        // non-interactable.
        if(status.coinDetail.freeCoin > 0)
        { 
            detailButton.onClick.AddListener(() => {
                // The list popup is opened from OnClose, so it appears after this popup has been
                // hidden.
                OnClose += () => BasePopUp<CoinLimitListPopup>.CreateInstance(popup =>
                {
                    popup.Show();
                }, PopUpAlphaType.Light);
                Hide();
            });
            detailButton.AddTapSE();
        }
        else
        {
            detailButton.interactable = false;
        }

        // For example, 150 coins with 50 free shows 100 here.
        long freeCoinStackCoin = status.coin - status.coinDetail.freeCoin; // ストック数(有料コイン)
        string unit = MessageManager.GetMessage(MessageID.CoinLimitNode); // '個'
        Text stackCoin = this.getChild<Text>("Coin");
        Text freeCoin = this.getChild<Text>("FreeCoin");
        Text limitCoin = this.getChild<Text>("LimitCoin");
        Text limitTime = this.getChild<Text>("LimitTimeText");
        stackCoin.text = freeCoinStackCoin.ToString() + unit;
        freeCoin.text = status.coinDetail.freeCoin.ToString() + unit;
        limitCoin.text = status.coinDetail.nextLimitCoin.ToString() + unit;
        // A non-positive limit time leaves the text empty; positive values are cast to int before
        // formatting.
        if(status.coinDetail.nextLimitTime > 0) {
        limitTime.text = GameUtility.UnixTimetoDateString((int)status.coinDetail.nextLimitTime, "yyyy/MM/dd(ddd) HH:mm:ss");
        }
        else { limitTime.text = string.Empty; }
    }
    /// <summary>
    /// セール吹き出しの表示を切り替える
    /// </summary>
    public void ToggleSaleBalloon(bool isSale)
    {
        Image balloon = this.getChild<Image>("SaleBalloon");
        balloon.gameObject.SetActive(isSale);
    }
}
