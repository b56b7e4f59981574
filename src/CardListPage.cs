/*
 * Card list screen with a filter button, a sort button and an optional info panel. CreateInstance
 * queues loading of the prefab. Once it is loaded, the caller's initAction runs first, so it can
 * override the defaults set in Awake. Initialize then wires both buttons to ListManager, and
 * MakeList builds the rows and advances the queue.
 */
using UnityEngine;
using Message;
using System.Linq;
using System;
using NetworkModel;
using System.Collections.Generic;
using System.Collections;
using Donuts;

public class CardListPage : MonoBehaviour
{
    [SerializeField]
    private CardFilterButton filterButton;

    [SerializeField]
    private CardSortButton sortButton;

    [SerializeField]
    private CardInfo info;

    public CardListManager ListManager;

    public bool ShowInfoPanel { get; set; }

    /// <summary>
    /// ソートとフィルターの表示内容
    /// </summary>
    public SortFilterCategory ActiveSortFilterCategory { get; set; }

    public CardFilterButton FilterButton
    {
        get
        {
            return filterButton;
        }
    }

    void Awake()
    {
        ListManager.Config = new CardListSelectConfig();
        ActiveSortFilterCategory = SortFilterCategory.NormalFilter;
        ShowInfoPanel = true;
    }

    public static void CreateInstance(TaskQueue task, IEnumerable<UserCard> cards, Action<CardListPage> initAction, IEnumerable<UserCard> firstSelectedCards = null, IEnumerable<UserCard> firstHiddenCards = null)
    {
        task.Enqueue(() =>
        {
            ResourceManager.Instance.InstantiatePrefab<CardListPage>("CardListPage", (obj) =>
            {
                initAction(obj);
                obj.Initialize();
                // task.Next is passed as the completion callback, so the queue moves on only after
                // the list is built.
                obj.MakeList(cards, task.Next, firstSelectedCards, firstHiddenCards);
            });
        });
    }

    public void Initialize()
    {
        if (ShowInfoPanel)
        {
            info.gameObject.SetActive(true);
            ListManager.OnPickuped += (c) =>
            {
                info.SetData(c.Card);
            };
            // Added before the reload handler below, so the info panel is cleared before the list
            // reloads.
            filterButton.OnDecide += () => { ClearInfo(); };
            ClearInfo();
        }

        filterButton.Initialize(ActiveSortFilterCategory);
        // The current filter and sort are applied before MakeList runs, so the first build already
        // uses them.
        ListManager.SetFilter(filterButton.ActiveState.GetFilter());
        filterButton.OnDecide += () =>
        {
            ListManager.SetFilter(filterButton.ActiveState.GetFilter());
            ListManager.Reload(null, true);
        };

        sortButton.Initialize(ActiveSortFilterCategory);
        ListManager.SetSort(sortButton.ActiveState);
        sortButton.OnDecide += () =>
        {
            ListManager.SetSort(sortButton.ActiveState);
            ListManager.Reload(null, true);
        };
    }

    public void MakeList(IEnumerable<UserCard> cards, Action callback = null, IEnumerable<UserCard> firstSelectedCards = null, IEnumerable<UserCard> firstHiddenCards = null)
    {
        if (firstHiddenCards != null)
        {
            // Nulls are dropped so that the check below can read userCardId. Where is lazy and is
            // re-evaluated for each card.
            firstHiddenCards = firstHiddenCards.Where(c => c != null);
        }
        ListManager.MakeList(cards.Select(c =>
        {
            // Selection and hiding are matched by userCardId, not by reference. The cost is one
            // scan of these lists per card.
            var isSelected = firstSelectedCards != null && firstSelectedCards.Any(selected => selected.userCardId == c.userCardId);
            var isHidden = firstHiddenCards != null && firstHiddenCards.Any(selected => selected.userCardId == c.userCardId);
            return new CardListData(c, ListManager.Config, isSelected, isHidden);
        }).ToList(), callback);
    }

    public void ClearInfo()
    {
        info.ClearData();
    }



}
