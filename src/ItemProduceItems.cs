/*
 * Drives one item tile: it shows an item's image and owned count, and on tap runs a flow from a
 * quantity popup to a confirm popup to a server request. Initialize stores the card and wires the
 * button. SetData, called on each carousel pickup, sets the potential, item master and count that
 * the popups and request read. selectedItemNum carries the chosen quantity from the selection
 * popup to the confirm popup and back. On success the player's cached potential and items are
 * updated before the result scene loads, and the result scene reads that cache.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Donuts;
using Donuts.Utility;
using Donuts.Tween;
using Donuts.Network;
using NetworkModel;

public class ItemProduceItems : MonoBehaviour
{
    [SerializeField]
    private RawImage itemImage;

    [SerializeField]
    private Text itemNum;

    [SerializeField]
    private Button button;

    [SerializeField]
    private Sprite popupTitle;

    UserCard card;

    /// <summary>
    /// Owned count from the player data at the last SetData; a tap is ignored while it is zero.
    /// </summary>
    int playerItemNum;

    ItemMaster itemMaster;

    Potential potential;

    /// <summary>
    /// Reset to 1 on each button tap. When the confirm popup's No reopens the selection popup, the
    /// previous choice is kept.
    /// </summary>
    long selectedItemNum;

    public void Initialize(UserCard card)
    {
        this.card = card;

        button.onClick.AddListener(() =>
        {
            SoundManager.Instance.PlaySE(SE.ButtonTap);
            if (playerItemNum != 0)
            {
                // Each tap starts from a quantity of 1, so a value from an earlier flow does not
                // carry over.
                selectedItemNum = 1;
                createSelectedPopup();
            }
        });
    }

    /// <summary>
    /// Shows the quantity picker with the current selectedItemNum as its starting value.
    /// </summary>
    void createSelectedPopup()
    {
        BasePopUp<SimplePopup>.CreateInstance((popup) =>
        {
            popup.AddTitle(popupTitle);
            popup.AddTopInformation(MessageManager.GetMessage(MessageID.ItemProduceSelectItemNum, itemMaster.ItemName), 24, HelpHintID.None);
            popup.AddItemProduceUseItemArea(card, potential, itemMaster, (int)selectedItemNum, true);
            popup.AddButton(MessageID.ButtonLabelOK, () =>
            {
                selectedItemNum = popup.SelectedItemNum;
                // The confirm popup is chained to OnClose, so it opens only after this popup has
                // closed.
                popup.OnClose += createConfirmPopup;
            }, MessageID.ButtonLabelCancel, null, potential.potential == card.GetPotentialCard(potential.cardTypeId).SkillPotential);
        });
    }

    void createConfirmPopup()
    {
        BasePopUp<SimplePopup>.CreateInstance((popup) =>
        {
            popup.AddTitle(null);
            popup.AddTopInformation(MessageManager.GetMessage(MessageID.ItemProduceConfirmSelectedItemNum, itemMaster.ItemName, selectedItemNum), 24, HelpHintID.None);
            popup.AddItemProduceUseItemArea(card, potential, itemMaster, (int)selectedItemNum, false);
            popup.AddButton(MessageID.ButtonLabelYes, () =>
            {
                connectItemProduceResult();
                SoundManager.Instance.PlaySE(SE.UseItem);
            }, MessageID.ButtonLabelNo, () =>
            {
                // No returns to the quantity picker through OnClose; selectedItemNum still holds
                // the confirmed value, which becomes the picker's start.
                popup.OnClose += createSelectedPopup;
            },false,false,false);
        });
    }

    void connectItemProduceResult()
    {
        // The ticker is re-enabled only on error; on success the scene changes instead.
        Ticker.IsEnabled = false;

        var request = ApiClient.Instance.MakeRequest<ResItemProduceResult>(
            new StringParam<long>("potentialGroup", card.Potential.potentialGroup),
            new StringParam<long>("itemId", itemMaster.ItemId),
            new StringParam<long>("cardTypeId", potential.cardTypeId),
            new StringParam<long>("useNum", selectedItemNum)
        );

        request.OnSuccess += (ResItemProduceResult res) =>
        {
            // Only the first potential in the response is applied. It is matched in the player's
            // cache by group and cardTypeId, and First throws if no match exists.
            var afterPotential = res.userCardPotential.potentialList[0];
            var targetPotential = Player.Instance.UserCardPotential.First(po => po.potentialGroup == res.userCardPotential.potentialGroup).potentialList.First(po => po.cardTypeId == afterPotential.cardTypeId);
            // Copying into the cached object updates it in place, so the result scene's gauge
            // reads the value after the item was used.
            Copier.CopyProperty(afterPotential, targetPotential);
            Player.Instance.AddItems(res.userItem);
            // Stores the card and a back parameter, so leaving the result scene returns to this
            // selection screen for the same card.
            Player.Instance.SetSession(SessionKey.ItemProduceItemSelect, card);

            SceneManager.Instance.ChangeBackParameter(new ItemProduceItemSelectLoadParameter(card, true));
            var param = new ItemProduceResultLoadParameter(res,card.Master);
            SceneManager.Instance.LoadScene(Scene.ItemProduceResult, param);
        };

        request.OnError += (Donuts.Network.Error e) =>
        {
            Ticker.IsEnabled = true;
        };

        StartCoroutine(request.Connect());
    }

    /// <summary>
    /// The item image and count change with each pickup; the count is narrowed from the player's
    /// value to an int.
    /// </summary>
    public void SetData(Texture image, long itemId, Potential potential)
    {
        itemImage.texture = image;

        this.potential = potential;
        itemMaster = ItemMaster.GetByPK(itemId);
        playerItemNum = (int)Player.Instance.GetItemNum(itemMaster.ItemId);
        itemNum.text = playerItemNum.ToString();
    }
}
