/*
 * Shows one partner card row and animates its removal when its button is tapped. ChangeData fills
 * in the text, the exp gauge and a card texture that loads asynchronously. OnTap blocks input,
 * then slides the node right by the mask width while fading it out. When the slide completes, it
 * has the scroll list shift the later nodes up. After MoveTime it restores this node, rebuilds the
 * list without its record, refreshes the partners count and releases input.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Donuts.Common;

/// <summary>
/// イドルパートナーリストのノード
/// </summary>
public class IdolPartnerNode : ListNodeBase<IdolPartnerListData, IdolPartnerListManager, IdolPartnerScollList>
{
    const float MoveTime = 0.2f;
    const float FadeTime = 0.1f;

    #region Serialized
    [SerializeField]
    Text            cardName;
    [SerializeField]
    Text            level;
    [SerializeField]
    Text            health;
    [SerializeField]
    Text            attack;
    [SerializeField]
    Image       expGauge;
    [SerializeField]
    RawImage         card;
    [SerializeField]
    GameObject cardFlash;
    [SerializeField]
    CanvasButton      button;

    #endregion

    CanvasRenderer[] renders;

    void Start()
    {
        // Cached once so that setAlpha can reach every child renderer on each tween update.
        renders = GetComponentsInChildren<CanvasRenderer>();

        button.SetType(MessageID.ButtonLabelRemove);
        button.ButtonTapped += OnTap;
    }

    public override void ChangeData(int dataId, IListData iData)
    {
        Data = (IdolPartnerListData)iData;

        cardName.text = Data.Card.Master.CardName;
        level.text = Data.Card.level + "/" + Data.Card.LevelMax;
        health.text = Data.Card.hp.ToString();
        attack.text = Data.Card.atk.ToString();

        expGauge.transform.SetLocalScaleX(Data.Card.GetExpProgress());
        // The texture arrives in a callback, so the card image can change after ChangeData has
        // returned.
        ResourceManager.Instance.LoadTexture(Data.Card.Master.GetCardFileName(), tex =>
            {
                this.card.texture = tex;
            });

        if(Data.IsSparkleMaterial) this.cardFlash.SetActive(true);
        else this.cardFlash.SetActive(false);

        base.ChangeData(dataId, iData);
    }

    public void OnTap()
    {
        InputBlocker.Instance.Block();
        slideOutAnimation();
        SoundManager.Instance.PlaySE(SE.ButtonTap);
    }

    //--------------------
    void slideOutAnimation()
    {
        // iTween calls moveUpNodes and setAlpha by method name on this object, so renaming either
        // one breaks the animation; the 0.1s fade ends before the 0.2s slide.
        iTween.MoveAdd(gameObject, iTween.Hash(
            "x", scrollList.MaskSize.x,
            "time", MoveTime,
            "easeType", iTween.EaseType.easeInCubic,
            "oncomplete", "moveUpNodes",
            "oncompletetarget", gameObject
            ));

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 1,
            "to", 0,
            "time", FadeTime,
            "onupdate", "setAlpha",
            "onupdatetarget", gameObject
            ));
    }

    void setAlpha(float value)
    {
        renders.ForEach(r => r.SetAlpha(value));
    }

    void moveUpNodes()
    {
        scrollList.MoveUpNodes(this);
        // Waits MoveTime for the neighbouring nodes to finish sliding, then moves this node back
        // and resets its alpha so it can be reused with new data.
        StartCoroutine(GameUtility.WaitSeconds(() =>
            {
                transform.AddLocalPositionX(-scrollList.MaskSize.x);
                renders.ForEach(r => r.SetAlpha(1f));

                var data = listManager.GetAllData();
                data.Remove(Data);
                scrollList.SetNewData(data);

                FindObjectOfType<PartnersPanel>().UpdateNumber();
                InputBlocker.Instance.Release();
            }, MoveTime));
        
    }
}
