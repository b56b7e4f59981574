/*
 * Maps rarities and other filter items to the sort/filter categories that offer them, and holds a
 * category's filter state as three int bitmasks (Type, Rarity, Other). The state comes from
 * SaveManager with defaults as fallback, is changed one bit at a time by SetFilter and is written
 * back by Save. GetFilter turns it into a CardFilter that accepts a card only when all three masks
 * match it. By default every LiveCardType bit is set, every rarity bit whose category contains
 * this category is set, and no Other bit is set.
 */
using System;
using System.Linq;
using NetworkModel;

public static class RarityExtension
{
	public static SortFilterCategory GetCategory(this Rarity self)
	{
		switch (self)
		{
			// Any rarity without its own case is offered in every category.
			default:
				return SortFilterCategory.All;
			case Rarity.None:
				return SortFilterCategory.None;
			// Bronze is offered in special lessons but not in item produce; the S rarities below
			// are the reverse.
			case Rarity.Bronze:
				return (SortFilterCategory.NormalFilter
					| SortFilterCategory.GroupLessonFilter
					| SortFilterCategory.SpecialLessonFilter
				    | SortFilterCategory.UnitEdit);
			case Rarity.BronzeS:
			case Rarity.SilverS:
            case Rarity.GoldS:
            case Rarity.PlatinumS:
            case Rarity.GoldPlusS:
                return (SortFilterCategory.NormalFilter
					| SortFilterCategory.GroupLessonFilter
                    | SortFilterCategory.ItemProduceFilter
                    | SortFilterCategory.UnitEdit);
        }
	}
}

public static class OtherFilterItemExtension
{
	public static SortFilterCategory GetCategory(this OtherFilterItem self)
	{
		switch (self)
		{
			default:
				return SortFilterCategory.All;

			case OtherFilterItem.SpecialCard:
				return SortFilterCategory.NormalFilter | SortFilterCategory.GroupLessonFilter;

			case OtherFilterItem.Duplicate:
				return (SortFilterCategory.NormalFilter
						| SortFilterCategory.GroupLessonFilter
						| SortFilterCategory.ItemProduceFilter
						| SortFilterCategory.UnitEdit);

			case OtherFilterItem.CanSparkle:
				return SortFilterCategory.GroupLessonFilter;

			case OtherFilterItem.RemoveUpperType:
				return SortFilterCategory.ItemProduceFilter;
            case OtherFilterItem.TensionMax:
                return SortFilterCategory.UnitEdit;
        }
	}

	public static string GetText(this OtherFilterItem self)
	{
		// Only defined enum values get a localized message. The message id is FilterItemSpecial
		// offset by the enum's int value, so the message ids must follow the enum order. Any other
		// value falls back to its ToString.
		if (GameUtility.GetEnumValues<OtherFilterItem>().Contains(self))
		{
			var id = MessageID.FilterItemSpecial + (int)self;
			return MessageManager.GetMessage(id);
		}
		return self.ToString();
	}
}

public class CardFilterState : ICardSortFilterState
{
	private AutoInitializeDictionary<CardFilterType, int> defaultSetting;
	private SortFilterCategory category;

	public CardFilterState(SortFilterCategory category, bool isLoadFromSave = true)
	{
		this.category = category;
		defaultSetting = getDefaultFilterSetting();
		if (isLoadFromSave)
		{ 
			loadFilterState();
		}
		else
		{
			ActiveSetting = getDefaultFilterSetting();
		}
	}

	public bool IsDefaultValue
	{
		get
		{
			// True only when the Type, Rarity and Other masks all equal the defaults built for
			// this category.
			return (ActiveSetting[CardFilterType.Type] == defaultSetting[CardFilterType.Type]
				&& ActiveSetting[CardFilterType.Rarity] == defaultSetting[CardFilterType.Rarity]
				&& ActiveSetting[CardFilterType.Other] == defaultSetting[CardFilterType.Other]);
		}
	}

	public AutoInitializeDictionary<CardFilterType, int> ActiveSetting { get; private set; }

	private void loadFilterState()
	{
		ActiveSetting = new AutoInitializeDictionary<CardFilterType, int>();
		foreach (var i in GameUtility.GetEnumValues<CardFilterType>())
		{
			// Each mask is stored under a category-specific key named after its CardFilterType. A
			// missing key falls back to that mask's default.
			ActiveSetting[i] = SaveManager.GetInt(category.GetSaveKey(i.ToString()), defaultSetting[i]);
		}
	}

	private AutoInitializeDictionary<CardFilterType, int> getDefaultFilterSetting()
	{
		var dic = new AutoInitializeDictionary<CardFilterType, int>();

		// Summing 1 << value sets one bit per type. For example, types 0, 1 and 2 give 1 + 2 + 4 =
		// 7.
		dic[CardFilterType.Type]= GameUtility.GetEnumValues<LiveCardType>().Sum(t => 1 << (int)t);
		// A rarity bit is on by default only when the rarity's category set holds every bit of
		// this category. For example, for ItemProduceFilter, Bronze is left out and BronzeS is
		// included.
		dic[CardFilterType.Rarity] = GameUtility.GetEnumValues<Rarity>().Where(r => r.GetCategory().Contains(category)).Sum(r => 1 << (int)r);
		dic[CardFilterType.Other] = 0;

		return dic;
	}

	public void Save()
	{
		foreach (var i in GameUtility.GetEnumValues<CardFilterType>())
		{
			SaveManager.SetInt(category.GetSaveKey(i.ToString()), ActiveSetting[i]);
		}
		SaveManager.Save();
	}

	public void SetFilter(CardFilterType type, int value, bool enable)
	{
		if (enable)
		{
			// Masking with 0x1F matches how C# already treats an int shift count, so Contains
			// tests the same bit without masking.
			ActiveSetting[type] |= (1 << (value & 0x1F));
		}
		else
		{
			ActiveSetting[type] &= ~(1 << (value & 0x1F));
		}
	}

	public bool Contains(CardFilterType type, int value)
	{
		var mask = 1 << value;
		// True only when that single bit is set in the stored mask.
		return (ActiveSetting[type] & mask) == mask;
	}

	/// <summary>
	/// Tests whether the given Other item is switched on in the Other mask.
	/// </summary>
	bool contains(OtherFilterItem other)
	{
		return Contains(CardFilterType.Other, (int)other);
	}

	public CardFilter GetFilter()
	{
		System.Func<UserCard, bool> typeFilter =
			c => Contains(CardFilterType.Type, (int)c.Master.CardTypeMaster.LiveCardType);

		System.Func<UserCard, bool> rarityFilter =
			c => Contains(CardFilterType.Rarity, (int)c.Master.Rarity);

		// Needs the whole card list because the Duplicate check counts other cards. Each enabled
		// item narrows the result with AND, and when no Other bit is set every card passes.
		System.Func<System.Collections.Generic.List<UserCard>, UserCard, bool> otherFilter = (userCardList, userCard) =>
		{
			var result =  true;
			if (contains(OtherFilterItem.Duplicate))
			{
				// A card counts as duplicated when at least two cards in the list, itself
				// included, share its cardId.
				result &= userCardList.Count(uc => uc.cardId == userCard.cardId) >= 2;
			}
			if (contains(OtherFilterItem.CanSparkle))
			{
				// Reads the group lesson base card id from the session, defaulting to 0. First
				// then needs a user card with that id to exist, or it throws.
				var id = Player.Instance.GetSession<long>(SessionKey.GroupLessonBase, 0);
				var userCards = Player.Instance.UserCardList.First(c => c.userCardId == id);
				result &= userCards.CalculateSparkleProbability(userCard.Master) > 0;
			}
			if (contains(OtherFilterItem.SpecialCard))
			{
				// A special card is one whose master cost is at least 999.
				result &= userCard.Master.Cost >= 999;
			}
			if (contains(OtherFilterItem.RemoveUpperType))
			{
				var type = (CardType)userCard.Master.CardTypeMaster.CardTypeId;
				result &= type.IsLowerType();
			}
			if (contains(OtherFilterItem.RemoveProtect))
			{
				result &= !userCard.Locked;
			}
            if (contains(OtherFilterItem.TensionMax))
            {
                result &= userCard.Master.CharacterMaster.IngEffect.IsTensionMax;
            }

            return result;
		};
		// The lambdas read ActiveSetting each time they run, so a later SetFilter also changes an
		// existing CardFilter. Thanks to &&, the list-wide Other checks only run for cards that
		// already pass the type and rarity masks.
		return new CardFilter((list, c) => typeFilter(c) && rarityFilter(c) && otherFilter(list, c));
	}

}
