/*
 * Drives an ornament grid that has an attach mode and a sell mode. MakeList stores the popup and
 * the optional callbacks, restores the saved sort order, wires the buttons, builds the list and
 * applies the current mode. reload sorts the data by the chosen order before the base redraw. A
 * sale shows a confirmation popup first. After a successful request it copies the returned user
 * status, removes the ornaments from the player and from the grid, and then fires onSell.
 * Attaching is started by the nodes and ends in OnAttachOrnament.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Donuts;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

public class OrnamentSelectListManager : GridListManager<OrnamentSelectListNode, OrnamentListData>
{
    public bool CanAttachOrnament { get; private set; }

    public bool IsSellMode { get; private set; }

    [SerializeField]
    private ComboBox order = null;

    [SerializeField]
    private Button sellModeButton = null;

    [SerializeField]
    private Text sellModeButtonText = null;

    [SerializeField]
    private Button checkAllButton = null;

    [SerializeField]
    private Button uncheckAllButton = null;

    [SerializeField]
    private Button sellButton = null;

    [SerializeField]
    private GameObject sellButtonsParent = null;

    [SerializeField]
    private Color sellModeButtonActivateColor = Color.white;

    private OrnamentSelectPopup popupManager = null;

    /// <summary>
    /// Optional; OnAttachOrnament invokes it only when it is set.
    /// </summary>
    private Action<OrnamentListData> onAttach = null;

    private Action onSell = null;

    /// <summary>
    /// Taken from the label's color in MakeList so that leaving sell mode can restore the original
    /// text color.
    /// </summary>
    private Color sellModeTextDeactivateColor;

    public void MakeList(List<OrnamentListData> data, OrnamentSelectPopup popup, bool canAttachOrnament, Action<OrnamentListData> onAttach = null, Action onSell = null)
    {
        this.popupManager = popup;
        this.CanAttachOrnament = canAttachOrnament;

        this.onAttach = onAttach;
        this.onSell = onSell;

        // With no saved value the order falls back to 0, which is cast to a ComboType.
        int saveKeyOrder = SaveManager.GetInt(SaveKey.OrnamentSelectFilter, 0);
        this.order.Initialize(ComboCategory.OrnamentOrder, (ComboType)saveKeyOrder);
        // A new sort choice is saved at once and the grid is re-sorted.
        this.order.OnItemChange += (ComboBoxItem item) =>
            {
                SaveManager.SetInt(SaveKey.OrnamentSelectFilter, (int)item.Type);
                SaveManager.Save();
                this.reload();
            };

        this.sellModeTextDeactivateColor = this.sellModeButtonText.color;

        ButtonExtension.AddTapSE(this.sellModeButton);
        this.sellModeButton.onClick.AddListener(() =>
            {
                this.datas.Where(d => d.CanSelectForSelling()).ForEach(d => d.IsSelected = false); // 解除しておくことでUIの更新漏れを防ぐ
                this.IsSellMode = !this.IsSellMode;
                this.updateMode();
            });

        ButtonExtension.AddTapSE(this.checkAllButton);
        this.checkAllButton.onClick.AddListener(() =>
            {
                // "Check all" selects only sellable ornaments, so ornaments attached to a
                // character are never included in a sale.
                this.datas.Where(d => d.CanSelectForSelling()).ForEach(d => d.IsSelected = true);
                this.updateMode();
            });

        ButtonExtension.AddTapSE(this.uncheckAllButton);
        this.uncheckAllButton.onClick.AddListener(() =>
            {
                // "Uncheck all" clears every entry, not only the sellable ones.
                this.datas.ForEach(d => d.IsSelected = false);
                this.updateMode();
            });

        ButtonExtension.AddTapSE(this.sellButton);
        this.sellButton.onClick.AddListener(() =>
            {
                var ornaments = this.datas.Where(d => d.IsSelected).ToArray();
                // Example: money 900 plus sell total 200 gives 1100; if the MaxGold limit is 1000,
                // isMax is true and the warning line is appended to the message.
                var sellG = ornaments.Sum(d => d.Data.Master.SellNum);
                var totalG = (int)Player.Instance.UserStatus.money + sellG;
                var isMax = totalG > ServerConstKey.MaxGold.GetValue();
                BasePopUp<SimplePopup>.CreateInstance(confirmPopup =>
                    {
                        confirmPopup.AddTitle();

                        var str = MessageManager.GetMessage(MessageID.SellConfirm) + (!isMax ? string.Empty : "\n" + MessageManager.GetMessage(MessageID.SellWarningMax));
                        confirmPopup.AddTopInformation(str.ToRed(RedType.ExceptFirst));
                        confirmPopup.AddLessonOrSellArea(string.Empty, sellG, 0);

                        // The selection captured at tap time is what gets sold; "No" does nothing.
                        confirmPopup.AddButton(MessageID.ButtonLabelYes, () => this.connectOrnamentSell(ornaments), MessageID.ButtonLabelNo, null);
                    }, PopUpAlphaType.Light);
            });

        base.MakeList(data);
        // The mode is applied after the list is built so the new nodes get the right interactable
        // state and lock display.
        this.updateMode();
    }

    protected override void reload()
    {
        // Sorting the data before the base reload makes the redraw follow the chosen order.
        this.datas.Sort(this.order.Item.GetOrnamentOrder());
        base.reload();
    }

    public void OnAttachOrnament(OrnamentListData ornament)
    {
        // The list is re-sorted and the popup closed before the caller's callback runs.
        this.reload();
        this.popupManager.Hide();
        if (this.onAttach != null)
        {
            this.onAttach.Invoke(ornament);
        }
    }


    public void UpdateSellButtonsStatus()
    {
        // The sell button is enabled, and "uncheck all" shown, only while at least one ornament is
        // selected.
        var enable = this.datas.Any(d => d.IsSelected);
        this.sellButton.interactable = enable;
        this.uncheckAllButton.gameObject.SetActive(enable);
    }

    public void OnSellOrnament(params OrnamentListData[] ornaments)
    {
        // Sold entries are matched by reference against the passed ornaments.
        this.datas.RemoveAll(o => ornaments.Contains(o));
        this.reload();
        this.UpdateSellButtonsStatus();

        if (this.onSell != null)
        {
            this.onSell.Invoke();
        }
    }

    private void connectOrnamentSell(OrnamentListData[] ornaments)
    {
        var ids = ornaments.Select(o => o.Data.userOrnamentId).ToArray();
        var request = ApiClient.Instance.MakeRequest<ResIngCharacterOrnamentSell>(
            new ListParam<long>("userOrnamentIds", ids));

        request.OnSuccess += (res) =>
        {
            // The server's user status, including the new money total, is copied into the player
            // before the local ornament data and the grid are updated.
            Copier.CopyProperty(res.userStatus, Player.Instance.UserStatus);
            Player.Instance.RemoveOrnaments(ids);
            this.OnSellOrnament(ornaments);
        };

        base.StartCoroutine(request.Connect());
    }

    private void updateMode()
    {
        this.sellButtonsParent.SetActive(this.IsSellMode);
        this.sellModeButtonText.color = !this.IsSellMode ? this.sellModeTextDeactivateColor : Color.white;
        this.sellModeButton.image.color = !this.IsSellMode ? Color.white : this.sellModeButtonActivateColor;

        // Each node re-evaluates its interactable state and selection mark for the new mode.
        this.nodes.ForEach(n => n.ToggleSellMode(this.IsSellMode));
        this.UpdateSellButtonsStatus();
    }
}
