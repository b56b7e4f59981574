/*
 * Grid cell for one card in the unit-edit picker. SetData shows the card's icon and status, and it
 * asks the manager whether the card is rejected, which greys the cell out. A tap on a rejected
 * card shows the reason as an alert. A tap on any other card loads it into the comparison panel,
 * marks this cell as selecting and updates the total cost. A long tap opens the card detail popup.
 */
using System.Linq;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

public class CardIconNode : LayoutGroupListNode<UserCard>
{
    [SerializeField]
    private CardIconListManager manager;

    [SerializeField]
    private UnitEditComparableCardStatus afterPanel;

    [SerializeField]
    private TextAlert alert;

    [SerializeField]
    private Button button;

    [SerializeField]
    private LongTapController longTapController;

    [SerializeField]
    private CardIcon icon;

    [SerializeField]
    private GameObject disableCover;

    [SerializeField]
    private GameObject selectingCover;

    [SerializeField]
    private Text statusLabel;

    [SerializeField]
    private Text statusValue;

    private UserCard data;

    private MessageID rejectReason;

    private void Start()
    {
        button.onClick.AddListener(() =>
            {
                // rejectReason is the value stored by the last SetData, so it only changes when
                // the node is bound again.
                if (rejectReason != MessageID.None)
                {
                    alert.Show(rejectReason, transform);
                }
                else
                {
                    afterPanel.SetData(data);
                    UpdateSelectingCover();
                    manager.UpdateCp(data);
                }
            });
        
        button.AddTapSE();

        // When the popup reports a type change, SetData runs again with the same card to refresh
        // the icon, the status text and the reject state.
        longTapController.OnLongTap.AddListener(() => IdolDetailPopup.ShowWithTypeChangedCallback(data,
            () => SetData(data), null));
    }

    public override void SetData(UserCard data)
    {
        this.data = data;

        icon.SetData(data.Master);

        // The status shown follows the manager's current sort order and its ing-effect toggle.
        data.SetStatusText(manager.Order, statusLabel, statusValue, manager.UseIngEffect);

        UpdateSelectingCover();

        // Depends on the manager's rejectCards, so the manager's Reload must set them before nodes
        // are bound.
        rejectReason = manager.GetRejectReason(data);
        disableCover.SetActive(rejectReason != MessageID.None);
    }

    public void UpdateSelectingCover()
    {
        // Only this node's cover is updated here; it also registers itself with the panel as the
        // node holding the compared card.
        if (afterPanel.Data == data)
        {
            selectingCover.SetActive(true);
            afterPanel.SelectingCardNode = this;
        }
        else
        {
            selectingCover.SetActive(false);
        }
    }
}
