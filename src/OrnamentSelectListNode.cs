/*
 * Grid cell for one ornament. A tap depends on the manager's state. In sell mode it toggles
 * selection. When attaching is not allowed it opens the detail popup, which can sell. Otherwise it
 * attaches the ornament at once, or after a confirmation when the ornament is on another
 * character. A long tap always opens the detail popup. A successful attach updates the player's
 * ornament data, removes a broken ornament if the server reports one, and notifies the list
 * manager.
 */
using System.Linq;
using Donuts;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

public class OrnamentSelectListNode : LayoutGroupListNode<OrnamentListData>
{
    [SerializeField]
    private RawImage image = null;

    [SerializeField]
    private Button button = null;

    [SerializeField]
    private LongTapController longTap = null;

    [SerializeField]
    private GameObject charIconMask = null;

    [SerializeField]
    private RawImage charIcon = null;

    [SerializeField]
    private GameObject selectedImage = null;

    [SerializeField]
    private GameObject lockImage = null;

    private OrnamentListData ornament;

    /// <summary>
    /// True when this ornament is already the one in the target slot; such a cell is disabled in
    /// attach mode.
    /// </summary>
    private bool isSame;

    private void Awake()
    {
        ButtonExtension.AddTapSE(this.button);
        this.button.onClick.AddListener(() =>
            {
                if (this.ornament.ListManager.IsSellMode)
                {
                    this.ornament.IsSelected = !this.ornament.IsSelected;
                    this.selectedImage.SetActive(this.ornament.IsSelected);
                    this.ornament.ListManager.UpdateSellButtonsStatus();
                    return;
                }
                
                if (!this.ornament.ListManager.CanAttachOrnament)
                {
                    // 装備できない場合は確認して終わり
                    this.showOrnamentDetailPopupForSelling();
                    return;
                }

                // Attaching without asking needs a different ornament that is free (character 0)
                // or already on the target character. Example: target 5, ornament on 7 leads to
                // the confirmation naming character 7.
                var can = !this.isSame && (this.ornament.Data.characterId == this.ornament.TargetCharacterId ||
                          this.ornament.Data.characterId == 0);

                if (can)
                {
                    this.connectAttach();
                }
                else
                {
                    BasePopUp<SimplePopup>.CreateInstance((popup) =>
                    {
                        var message = MessageManager.GetMessage(MessageID.OrnamentHasAlreadyAttachCharacter, this.ornament.Data.CharacterMaster.CharacterName);

                        popup.AddTopInformation(message);
                        popup.AddButton(MessageID.ButtonLabelYes, this.connectAttach, MessageID.ButtonLabelNo, null);
                    }, PopUpAlphaType.Light);
                }
            });

        this.longTap.OnLongTap.AddListener(() =>
            {
                SoundManager.Instance.PlaySE(SE.ButtonTap);

                // 長押しした場合は詳細を確認する
                this.showOrnamentDetailPopupForSelling();
            });
    }

    public override void SetData(OrnamentListData ornament)
    {
        this.ornament = ornament;
        // Recomputed per data set because cells are reused for different ornaments.
        this.isSame = ornament.Data.userOrnamentId == ornament.SlotUserOrnamentId;

        var imageName = ornament.Data.Master.GetImageFileName();
        SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(imageName, (tex) => this.image.texture = tex, 1f);

        // Character 0 means unattached, so no character icon is loaded.
        var hasCharIcon = ornament.Data.characterId != 0;
        this.charIconMask.SetActive(hasCharIcon);

        if (hasCharIcon)
        {
            var iconName = ornament.Data.CharacterMaster.GetSquareFaceFileName();
            SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(iconName, (t) => this.charIcon.texture = t, 1f);
        }

        // The current mode is applied to every newly set cell so reused cells match the grid.
        this.ToggleSellMode(this.ornament.ListManager.IsSellMode);
    }

    public void ToggleSellMode(bool isSellMode)
    {
        this.selectedImage.SetActive(isSellMode && this.ornament.IsSelected);

        // Attach mode disables only the ornament already in the slot; sell mode disables ornaments
        // on a character. The lock image shows whenever the cell is disabled.
        var enable = !isSellMode ? !this.isSame : this.ornament.CanSelectForSelling();
        this.button.interactable = enable;
        this.lockImage.SetActive(!enable);
    }

    private void connectAttach()
    {
        var request = ApiClient.Instance.MakeRequest<ResIngCharacterOrnamentSet>(
            new StringParam<long>("characterId", this.ornament.TargetCharacterId),
            new StringParam<long>("slot", this.ornament.SlotPos),
            new StringParam<long>("userOrnamentId", this.ornament.Data.userOrnamentId));

        request.OnSuccess += (res) =>
            {
                var data = res.ornamentList.First();

                // The ornament that was in the slot is detached in the player's data before the
                // new one is recorded, so it no longer points at the character.
                if (this.ornament.SlotUserOrnamentId != -1)
                {
                    Player.Instance.DetachOrnaments(new[] { this.ornament.SlotUserOrnamentId });
                }

                Player.Instance.UpdateOrnament(data.userOrnamentId, data.equipmentCount, data.slotPosition, this.ornament.TargetCharacterId);

                this.attachOrnament(res.brokenOrnament);
            };

        base.StartCoroutine(request.Connect());
    }

    private void attachOrnament(long brokenUserOrnamentId)
    {
        // -1 means no ornament broke during the attach.
        if (brokenUserOrnamentId != -1)
        {
            // 壊れたオーナメントのIDが返ってきた場合はオーナメントデータを削除する
            Player.Instance.RemoveOrnaments(brokenUserOrnamentId);
        }

        // The manager re-sorts, closes the popup and fires its attach callback.
        this.ornament.ListManager.OnAttachOrnament(this.ornament);
    }

    private void showOrnamentDetailPopupForSelling()
    {
        BasePopUp<OrnamentDetailPopup>.CreateInstance((popup) =>
            {
                var detail = popup.GetComponentInChildren<OrnamentDetail>();
                detail.OnSell += (data) =>
                    {
                        // Selling from the detail popup removes this cell's ornament from the grid
                        // through the manager.
                        this.ornament.ListManager.OnSellOrnament(new[] { this.ornament });
                    };

                detail.SetDataForSelling(this.ornament.Data, this.ornament.Data.characterId);

                popup.Show();
            }, PopUpAlphaType.Light);
    }
}
