/*
 * One card in the library carousel. It shows the card art greyed out until the carousel picks it,
 * and it opens the detail popup only when tapped while picked and displayable.
 */
using Donuts.Common;
using Donuts.Model;
using UnityEngine;
using UnityEngine.UI;

public class LibraryCardNode : CarouselNode
{
    [SerializeField]
    RawImage image;

    [SerializeField]
    GameObject newIcon;

    [SerializeField]
    GameObject intimateIcon;

    bool isPickuped;

    readonly Color NoPickupColor = new Color(0.8f, 0.8f, 0.8f);
    
    public void SetData(TaskQueue task, NetworkModel.LibraryCard card)
    {
        CardMaster master = null;
        // Cards without displayFlg get no master and no texture, so tapping them never opens the
        // popup.
        if (card.displayFlg)
        {
            master = CardMaster.GetByPK(card.cardId);
            task.EnqueueLoadTexture(master.GetCardFileName(), tex => image.texture = tex);
        }
        // Every node starts with the unpicked tint; Pickup switches it to white and RemovePickup
        // restores it.
        image.color = NoPickupColor;
        newIcon.SetActive(card.newFlg);
        intimateIcon.SetActive(card.intimateMaxFlg);
        Button.onClick.AddListener(() =>
        {
            if (isPickuped && master != null)
            {
                // Input stays blocked from the tap until the master is set on the popup and it is
                // shown.
                InputBlocker.Instance.Block();
                
                BasePopUp<IdolDetailPopup>.CreateInstance(popup =>
                {
                    popup.Manager.SetMaster(master, () =>
                    {
                        popup.Show();
                        InputBlocker.Instance.Release();
                    });
                });
            }
        });
        gameObject.SetActive(true);
    }

    public override void Pickup()
    {
        isPickuped = true;
        image.color = Color.white;
    }

    public override void RemovePickup()
    {
        isPickuped = false;
        image.color = NoPickupColor;
    }
}
