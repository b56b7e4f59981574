/*
 * Manages the horizontal card list. MakeList stores the full set of rows and computes the memory
 * scale, then Reload runs. Reload filters the rows, drops hidden ones, sorts them and then builds
 * or refreshes the scroll list. Pickup and decide events from nodes are passed on through C#
 * events. ChangeData swaps which rows are hidden, so a card dragged out of the list disappears and
 * a returned card reappears, without resetting the pickup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CardListManager : ListManagerBase<CardListData, CardScrollList>
{
	/// <summary>
	/// Nodes call this before checking a card; the default returns false, so there is no selection
	/// limit until a caller replaces it.
	/// </summary>
	public Func<bool> IsLimitSelect = () => false;

    /// <summary>ピックアップされた行為</summary>
    public event Action<CardListData> OnPickuped;

    /// <summary>決定された行為</summary>
    public event Action<CardListData> OnDecided;

    /// <summary>リロード行為</summary>
    public event Action OnReloaded;

	/// <summary>フィルター</summary>
	public CardFilter Filter { get; private set; }

	/// <summary>カードのソート順</summary>
	public CardOrder Order { get; private set; }

    /// <summary>選択可能なカードの数</summary>
    public int SelectableDataCount { get { return listDatas.Count(d => d.IsSelectable); } }

    /// <summary>MessageText</summary>
    [SerializeField]
    private TextAlert textAlert;

    /// <summary>MessageText</summary>
    public TextAlert TextAlert { get { return this.textAlert; } }

    /// <summary>全てのデータ</summary>
    private List<CardListData> allData;
    /// <summary>
    /// Card-only copy of allData, passed to the filter as the context list for each card.
    /// </summary>
    private List<NetworkModel.UserCard> allCards;

    /// <summary>カードのソート方法</summary>
    private Comparison<NetworkModel.UserCard> comparison;

    /// <summary>カードが表示項目にない時に表示するの</summary>
    public MessageID NoCardType { set { warningMessageId = value; } }

    public CardListSelectConfig Config { get; set; }

    public void MakeList(List<CardListData> data, Action callback)
    {
		allData = data;
		allCards = data.Select(d => d.Card).ToList();

        // Runs before the list is built because CardNode passes CardMemoryCalclator.Scale into
        // every texture load.
        CardMemoryCalclator.Calclate(data);

        Reload(callback);
    }

	/// <summary>
	/// SetFilter and SetSort only store their values; nothing changes on screen until Reload is
	/// called.
	/// </summary>
	public void SetFilter(CardFilter filter)
	{
		Filter = filter;
	}

	public void SetSort(CardSortState state)
	{
        Order = state.ActiveSetting.OrderCondition;
        comparison = state.GetOrder(false);
	}

	public void Reload(Action callback = null, bool resetPickup = true)
	{
        // The filter sees the whole card set, not only the rows still visible, and hidden rows are
        // dropped after filtering.
        listDatas = Filter != null ? allData.Where(d => Filter(allCards, d.Card)).ToList() : allData.ToList();
        listDatas.RemoveAll(d => d.IsHidden);

        if (comparison != null)
        {
            listDatas.Sort((a, b) => comparison(a.Card, b.Card));
        }

        if (OnReloaded != null)
        {
            // Subscribers run before the scroll list is rebuilt, while listDatas already holds the
            // new order.
            OnReloaded();
        }

        // There are three paths: the first call builds the list at full screen width, a normal
        // reload resets the pickup, and resetPickup false keeps the current nodes through
        // SetNewData.
        if (listObj == null)
        {
            MakeList(listDatas, callback, 0, 0, ScreenManager.CurrentResolution.x, -1, 0);
        }
        else if (resetPickup)
        {
            base.Reload(listDatas, null, true, 0);
        }
        else
        {
            scrollList.SetNewData(listDatas);
        }

        CheckSelectChange();
    }

	public override void OnDecide(CardListData data)
	{
        if (OnDecided != null)
        {
            OnDecided(data);
        }
	}

    public override void OnPickup(CardListData data)
    {
        if (OnPickuped != null)
        {
            OnPickuped(data);
        }

        CheckSelectChange();
    }

    public void CheckAll(int max = int.MaxValue)
    {
        // Only rows that are still unchecked and selectable are passed on, capped at max.
        CheckAll(max, (c) => (!c.IsSelected && c.IsSelectable));
    }

    public List<CardListData> GetAllSelectedData()
    {
        // Reads allData, so selected rows that are filtered out or hidden are included as well.
        return allData.Where(data => data.IsSelected).ToList();
    }

    public bool IsEqualSelectedCountInAllData(int count)
    {
        return GetAllSelectedData().Count() == count;
    }

    /// <summary>選択されたデータを削除する</summary>
    public void RemoveSelectedDatas()
    {
        // Each row returned by GetSelectedData is removed from allData for good, and Reload then
        // rebuilds the visible list.
        foreach (CardListData data in GetSelectedData())
        {
            allData.Remove(data);
        }

        Reload();
    }

	public void ChangeData(CardListData from, NetworkModel.UserCard to)
	{
		if (to != null)
		{
			// to must be a card held by one of the rows in allData; that row is shown again.
			allData.First(d => d.Card == to).IsHidden = false;
		}

		if (from != null)
		{
			from.IsHidden = true;
		}

		// Passes resetPickup false so the scroll position and the picked-up card stay as they are
		// after a drag swap.
		Reload(null, false);
	}
}
