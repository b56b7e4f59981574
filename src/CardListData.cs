/*
 * Wraps one user card as a row for the card list and works out whether that row may be selected.
 * The constructor copies the per-card flags and the drag and multi-select switches from the
 * config, then calls Reload. Reload reads the shared Player singleton to find out whether the card
 * is in a unit, in an event unit or set as the profile card, and it reads the card's own lock flag
 * and level. Each of these checks can switch the row to not selectable. Call Reload again whenever
 * the player's units, profile or locks change.
 */
using System.Linq;
using UnityEngine;

public class CardListData : IListData
{
	/// <summary>
	/// Kept so that Reload applies the current config each time it runs, not only in the
	/// constructor.
	/// </summary>
	private CardListSelectConfig config;

	public CardListData(NetworkModel.UserCard card, CardListSelectConfig config, bool isSelected = false, bool isHidden = false)
    {
        this.config = config;
		Card = card;
		IsSelected = isSelected;
        IsHidden = isHidden;
        IsPickuped = false;
        // These two switches are copied once here; changing the config afterwards does not update
        // them, unlike the checks in Reload.
        IsDraggable = config.IsDraggable;
        IsMultiSelect = config.IsMultiSelect;

		Reload();
	}

	public bool IsSelected { get; set; }
	public bool IsPickuped { get; set; }
	public bool IsHidden { get; set; }

	public bool IsSelectable { get; private set; }
	public bool IsDraggable { get; private set; }
	public bool IsMultiSelect { get; private set;}

	/// <summary>カード情報</summary>
	public NetworkModel.UserCard Card { get; private set; }
    /// <summary>プロフィールに設定中か</summary>
    public bool UseProfile { get; private set; }
    /// <summary>ユニットに設定中か</summary>
    public bool UseUnit { get; private set; }
    /// <summary>イベントユニットに設定中か</summary>
    public bool UseEventUnit { get; private set; }
    /// <summary>Lockされているか</summary>
    public bool Locked { get; private set; }

	public void Reload()
	{
        // Reload starts from selectable, and any failing check below turns it off, so a check that
        // passed before can take effect again.
        IsSelectable = true;

        if (config.ShowUseUnitLabel)
        {
            // A card counts as used when any unit in the player's list holds a card with the same
            // userCardId.
            UseUnit = Donuts.Common.SingletonBase<Player>.Instance.UserUnitList.Any(unit => unit.unitCardList.Any(c => c.userCardId == Card.userCardId));
            if (!config.CanSelectUseUnit && UseUnit)
            {
                IsSelectable = false;
            }
        }

        if (config.ShowUseEventUnitLabel)
        {
            UseEventUnit = Donuts.Common.SingletonBase<Player>.Instance.UserEventUnitList.Any(unit => unit.unitCardList.Any(c => c.userCardId == Card.userCardId));
            if (!config.CanSelectEventUnit && UseEventUnit)
            {
                IsSelectable = false;
            }
        }

        if (config.ShowUseProfileLabel)
        {
            UseProfile = (Donuts.Common.SingletonBase<Player>.Instance.UserStatus.profileCardId == Card.userCardId);
            if (!config.CanSelectUseProfile && UseProfile)
            {
                IsSelectable = false;
            }
        }

        if (config.ShowLockedLabel)
        {
            Locked = Card.Locked;
            if (!config.CanSelectLocked && Locked)
            {
                IsSelectable = false;
            }
        }

        // This check runs regardless of labels: a card at level 80 whose master BreakMaxLevel is
        // 80 cannot be selected unless the config allows max-level cards.
        if (!config.CanSelectLevelMax && Card.level == Card.Master.BreakMaxLevel)
        {
            IsSelectable = false;
        }

        // A row that is no longer selectable also loses its check mark, so a stale selection never
        // survives a Reload.
        if (!IsSelectable)
        {
            IsSelected = false;
        }
	}
}
