/*
 * Text lookups for CardOrder values, plus a category's sort state (order condition and ascending
 * flag) kept in SaveManager. GetOrder builds a Comparison from the chosen key, flips it when the
 * order is descending and breaks ties by cardId.
 */
using NetworkModel;
using System;

public static class CardOrderExtension
{
	public static SortFilterCategory GetCategory(this CardOrder self)
	{
		switch (self)
		{
			default:
				return SortFilterCategory.All;
		}
	}

	public static string GetText(this CardOrder self)
	{
		// Message ids must be laid out one after another from SortItemGetDateDesc, in CardOrder
		// order.
		return MessageManager.GetMessage(MessageID.SortItemGetDateDesc + (int)self);
	}

	public static string GetAscText(this CardOrder self)
	{
		switch (self)
		{
			case CardOrder.GetDateDesc:
                return MessageManager.GetMessage(MessageID.SortOrderOld);

			case CardOrder.Name:
                return MessageManager.GetMessage(MessageID.SortOrderAsc);

			case CardOrder.SparkleCount:
                return MessageManager.GetMessage(MessageID.SortOrderFew);

			default:
                return MessageManager.GetMessage(MessageID.SortOrderLow);
        }
    }

	public static string GetDescText(this CardOrder self)
	{
		switch (self)
		{
			case CardOrder.GetDateDesc:
                return MessageManager.GetMessage(MessageID.SortOrderNew);

            case CardOrder.Name:
                return MessageManager.GetMessage(MessageID.SortOrderDesc);

            case CardOrder.SparkleCount:
                return MessageManager.GetMessage(MessageID.SortOrderMany);

            default:
                return MessageManager.GetMessage(MessageID.SortOrderHigh);
        }
	}
}

public class CardSortState : ICardSortFilterState
{
	private const int IntimateSortPriority = 10000;

	private SortFilterCategory category;
	private CardSortSetting defaultSetting;

	public CardSortState(SortFilterCategory category, bool isLoadFromSave = true)
	{
		this.category = category;
		defaultSetting = getDefaultSetting();
		if (isLoadFromSave)
		{
			loadSortState();
		}
		else
		{
			// ActiveSetting and defaultSetting are the same instance here, so changing one changes
			// the other.
			ActiveSetting = defaultSetting;
		}
	}

	public CardSortSetting ActiveSetting { get; set; }

	private void loadSortState()
	{
		ActiveSetting = new CardSortSetting();
		// The order is stored as the enum name and parsed back, with GetDateDesc as the fallback.
		ActiveSetting.OrderCondition = SaveManager.GetString(category.GetSaveKey("order"), CardOrder.GetDateDesc.ToString()).ToEnum<CardOrder>();
		ActiveSetting.IsAsc = SaveManager.GetBool(category.GetSaveKey("asc"), false);
	}

	private CardSortSetting getDefaultSetting()
	{
		var setting = new CardSortSetting();
		setting.OrderCondition = CardOrder.GetDateDesc;
		setting.IsAsc = false;
		return setting;
	}

	public void Save()
	{
		SaveManager.SetString(category.GetSaveKey("order"), ActiveSetting.OrderCondition.ToString());
		SaveManager.SetBool(category.GetSaveKey("asc"), ActiveSetting.IsAsc);
		SaveManager.Save();
	}

	public Comparison<UserCard> GetOrder(bool useIngEffect = false)
	{
		var target = getCompareTarget(useIngEffect);
		int dir = ActiveSetting.IsAsc ? 1 : -1;
		return (a, b) =>
		{
			var result = target(a).CompareTo(target(b));
			if (result == 0)
			{
				// Ties are broken by cardId, in the opposite direction to the main order. When
				// ascending (dir = 1), a card with cardId 5 comes before one with cardId 3.
				return dir * b.cardId.CompareTo(a.cardId);
			}
			return dir * result;
		};
	}

	public Func<UserCard, IComparable> getCompareTarget(bool useIngEffect)
	{

		switch (ActiveSetting.OrderCondition)
		{
			case CardOrder.GetDateDesc:
				return a => a.userCardId;
			case CardOrder.Atk:
				return a => a.GetAtk(useIngEffect);
			case CardOrder.Hp:
				return a => a.GetHP(useIngEffect);
			case CardOrder.Lv:
				return a => a.level;
			case CardOrder.Intimate:
				// Intimacy points outweigh MaxIntimate, which only separates equal points while it
				// stays below 10000. For example, 3 points with a maximum of 50 gives 30050.
				return a => a.intimatePoint * IntimateSortPriority + a.Master.MaxIntimate;
			case CardOrder.Rarity:
				return a => a.Master.Rarity.GetOrder();
			case CardOrder.Name:
				return a => a.Master.CharacterMaster.SortName;
			case CardOrder.Cp:
				return a => a.Master.Cost;
			case CardOrder.SparkleCount:
				// Sorts by how far LevelMax rises above the master's MaxLevel.
				return a => a.LevelMax - a.Master.MaxLevel;
			default:
				// Any other condition sorts by master CardId.
				return a => a.Master.CardId;
		}
	}

	public class CardSortSetting
	{
		public CardOrder OrderCondition { get; set; }

		public bool IsAsc { get; set; }
	}
}
