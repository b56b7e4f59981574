/*
 * Grid list manager for the unit-edit card picker. Initialize wires the filter and sort buttons so
 * that deciding on either one calls Reload. Reload takes the player's cards with attack or HP
 * above zero, drops the cards rejected by the active filter and sorts the rest. Reload also keeps
 * the cards already placed in the unit (rejectCards). Nodes ask GetRejectReason whether a card may
 * be picked, and UpdateCp sends the total cost to the edit manager.
 */
using System.Collections.Generic;
using System.Linq;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

public class CardIconListManager : GridListManager<CardIconNode, UserCard>
{
    [SerializeField]
    private CardFilterButton cardFilterButton;

    [SerializeField]
    private CardSortButton cardSortButton;

    [SerializeField]
    private UnitEditCardManager cardManager;

    [SerializeField]
    private Toggle isIng;

    /// <summary>
    /// Reload(null) leaves this list as it was, so it holds the last non-null list passed in.
    /// </summary>
    protected List<UserCard> rejectCards;

    public CardOrder Order { get { return cardSortButton.ActiveState.ActiveSetting.OrderCondition; } }

    /// <summary>
    /// Read from the toggle each time it is used, so sorting and status text follow the toggle's
    /// current state.
    /// </summary>
    public bool UseIngEffect
    {
        get
        {
            return isIng.isOn;
        }
    }

    public void Initialize()
    {
        SortFilterCategory category = SortFilterCategory.UnitEdit;

        cardFilterButton.Initialize(category);
        cardFilterButton.OnDecide += () => Reload();

        cardSortButton.Initialize(category);
        cardSortButton.OnDecide += () => Reload();

        // The grid is first built empty; real cards only appear once Reload runs.
        MakeList(new List<UserCard>());
    }

    public void Reload(List<UserCard> rejectCards = null)
    {
        if (rejectCards != null)
            this.rejectCards = rejectCards;

        datas = Donuts.Common.SingletonBase<Player>.Instance.UserCardList.Where(c => (c.atk > 0 || c.hp > 0)).ToList();

        CardFilter filter = cardFilterButton.ActiveState.GetFilter();
        if (filter != null)
        {
            datas.RemoveAll(c => !filter(datas, c));
        }

        datas.Sort(cardSortButton.ActiveState.GetOrder(UseIngEffect));

        reload();
    }

    public MessageID GetRejectReason(UserCard card)
    {
        // The exact-card test comes first because the same card would also pass the face-image
        // test and report a duplicate instead.
        if (rejectCards.Any(c => c == card))
        {
            return MessageID.UnitEditErrorAlreadyExists;
        }
        else if (rejectCards.Any(c => c.Master.FacialImageId == card.Master.FacialImageId))
        {
            return MessageID.UnitEditErrorDuplicate;
        }
        else
        {
            return MessageID.None;
        }
    }

    public void UpdateCp(UserCard card)
    {
        // Sums the costs of the placed cards and adds the candidate's cost, or 0 when it is null:
        // placed costs 5 and 7 with a candidate costing 4 give 16.
        cardManager.UpdateCp(rejectCards.Sum(c => c.Master.Cost) + ((card != null) ? card.Master.Cost : 0));
    }
}
