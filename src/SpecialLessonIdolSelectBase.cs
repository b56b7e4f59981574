/*
 * Common flow for the base and partner selection scenes. A subclass fills cards and then calls
 * Start, which registers the status bar, a unit-edit button and a single-select card list on
 * initTask before starting the tasks. isPartner tightens the list config, and the list's decide
 * event is forwarded to the virtual onDecided for subclasses to handle.
 */
using UnityEngine;
using Donuts;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;
using System.Collections.Generic;

public class SpecialLessonIdolSelectBase : SpecialLessonBase 
{
    #region properties

    /// <summary>
    /// Partner selection overrides this to true, which forbids picking cards that are in a unit or
    /// locked.
    /// </summary>
    protected virtual bool isPartner { get { return false; } }

    #endregion
    
    #region events

    [SerializeField] private ButtonGroupManager buttonGroupManager = null;

    /// <summary>
    /// Filled by the subclass before Start, since both the status bar count and the card list read
    /// it.
    /// </summary>
    protected List<UserCard> cards = null;

    #endregion

    #region flow

    protected virtual void Start()
    {
        setStatusBar();
        setButtonGroup();
        setCardList();
            
        startTask();
    }

    protected void setStatusBar()
    {
        // ステータスバー.
        StatusBar.CreateInstance(initTask, s =>
        {
            s.transform.SetParent(transform, false);
            // Target count is the number of cards the subclass let through its filter.
            s.AddItem(StatusItem.Type.TargetMembers, cards.Count, 0);
            s.AddItem(StatusItem.Type.LessonG, 0, 0);
            s.AddItem(StatusItem.Type.PossesedG, Player.Instance.UserStatus.money, 0);
        });
    }

    protected void setButtonGroup()
    {
        buttonGroupManager.AddButtonGroup(initTask,
            button =>
            {
                button.SetUnitEdit();
            });
    }

    protected void setCardList()
    {
        CardListPage.CreateInstance(initTask, cards, cardList =>
        {
            cardList.transform.SetParent(transform, false);
            cardList.ActiveSortFilterCategory = SortFilterCategory.SpecialLessonFilter;
            // Only one card can be chosen per selection.
            cardList.ListManager.Config.IsMultiSelect = false;
            cardList.ListManager.Config.CanSelectUseUnit = !isPartner;
            cardList.ListManager.Config.CanSelectLocked = !isPartner;
            cardList.ListManager.NoCardType = MessageID.NoCardWarningSpecialLesson;
            // Decisions go to the virtual handler, whose base body ignores them.
            cardList.ListManager.OnDecided += onDecided;
        });
    }

    protected virtual void onDecided(CardListData data) { }

    #endregion
}
