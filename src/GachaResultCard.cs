/*
 * Shows one card from a gacha result. SetData fills in the image, the rarity frame and the flare,
 * and sets up a staggered pop-in tween. Glow reads the stored card and switches on the rarity
 * effects and the new and sold icons. Tapping the card opens its detail popup. A card counts as
 * sold when its money is not -1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using uTools;

public class GachaResultCard : MonoBehaviour
{
    #region Public variables

    [SerializeField]
    private RawImage cardImage;

    [SerializeField]
    private GameObject newIcon;

    /// <summary>
    /// 売却アイコン
    /// </summary>
    [SerializeField]
    private GameObject soldIcon;

    [SerializeField]
    private GameObject reflectImage;

    [SerializeField]
    private GameObject circleImage;

    [SerializeField]
    private GameObject particle;

    [SerializeField]
    private GameObject featuredMark;

    [SerializeField]
    private Image frameImage ;

    [SerializeField]
    private Image flareImage;

    [SerializeField]
    private Sprite[] frameImages = null;

    [SerializeField]
    private Sprite[] flareImages;

    [SerializeField]
    private uTweenScale tween;

    #endregion

    NetworkModel.GetCard cardInfo;

    bool isSold;

    public void SetData(NetworkModel.GetCard cardInfo, int index, Action callback)
    {
        this.cardInfo = cardInfo;

        this.isSold = cardInfo.money != -1;

        var rarity = cardInfo.Master.Rarity;

        cardImage.texture = cardInfo.Texture;
        // Both sprite arrays are indexed by RarityId, so each needs an entry for every rarity id
        // in use.
        frameImage.sprite = frameImages[cardInfo.Master.RarityId];
        frameImage.gameObject.SetActive(rarity >= Rarity.Silver);
        flareImage.sprite = flareImages[cardInfo.Master.RarityId];
       
        // Staggers cards by position: index 0 starts at once, and index 3 waits three times the
        // configured delay.
        tween.delay *= index;
        // The callback is wrapped so that a null callback is simply skipped.
        tween.onFinished.AddListener(() => { if (callback != null) callback(); });
    }

    public void ActivateFeaturedMark()
    {
        featuredMark.SetActive(true);
    }

    public void PlayTween()
    {
        tween.Play(PlayDirection.Forward);
    }

    /// <summary>
    /// Depends on SetData having stored cardInfo first.
    /// </summary>
    public void Glow(bool forceShowCircle = false)
    {
        var rarity = cardInfo.Master.Rarity;

        flareImage.gameObject.SetActive(rarity >= Rarity.Gold);

        bool valid = rarity.HasPlatinum();

        reflectImage.SetActive(valid);
        // forceShowCircle shows the circle even for cards below platinum.
        circleImage.SetActive(forceShowCircle ? true : valid);
        particle.SetActive(valid);

        newIcon.SetActive(cardInfo.newFlg);
        soldIcon.SetActive(isSold);
    }

    public void OnTap()
    {
        SoundManager.Instance.PlaySE(SE.ButtonTap, false, 0);

        var master = CardMaster.GetByPK(cardInfo.cardId);

        BasePopUp<IdolDetailPopup>.CreateInstance(popup =>
        {
            popup.Manager.SetMaster(master, popup.Show, cardInfo.newFlg, isSold, false, 0);

            // Sold cards also show a message built from their money value.
            if (isSold)
            {
                string message = MessageManager.GetMessage(MessageID.SellDropCardInfo, cardInfo.money);
                popup.Manager.ShowMessageBar(message);
            }
        }, PopUpAlphaType.Light);
    }
}
