/*
 * Builds the screen for choosing group lesson partners. It reads the base card and any partners
 * already chosen. It then queues a status bar, a button group with check-all and decide buttons,
 * and a card list on initTask, and runs them all with startTask. The card list leaves out the base
 * card and limits the selection to 30. Each pick or change of selection updates the check-all and
 * decide buttons and, through updateStatus, the selected count, the total cost and the base card
 * panel. Deciding goes back with the chosen cards wrapped in a GroupLessonLoadParameter.
 */
using Donuts;
using Donuts.Model;
using Donuts.Network;
using Donuts.UI;
using Donuts.View;
using System;
using System.Linq;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;

public class GroupLessonPartnerSelectManager : GroupLessonBase
{
	[SerializeField]
	private ButtonGroupManager buttonGroupManager;
	[SerializeField]
	private GroupLessonCalculatePanel baseCardPanel;

	private CommandButton checkAll;
	private CommandButton decide;
	private StatusBar staBar;
	private CardListPage cardList;
	/// <summary>
	/// May be null. Later steps check it, and when it is null the list keeps its default filter
	/// category and the base card panel is left unset.
	/// </summary>
	private NetworkModel.UserCard baseCard;

	protected override Title title
	{
		get
		{
			return Title.LessonPartnersSelection;
		}
	}

	private void Start()
	{
		// Both values come from GroupLessonBase. selectedCards becomes the list's initial
		// selection and the starting SelectedIdol count, shown out of 30.
		baseCard = getBaseCard();
        var selectedCards = getPartners();

		StatusBar.CreateInstance( initTask, ( s ) =>
		{
			staBar = s;
			staBar.transform.SetParent( transform, false );
			staBar.AddItem( StatusItem.Type.SelectedIdol, selectedCards.Length, 30 );
			// The lesson cost starts at 0 and is filled in by updateStatus once cards are picked.
			staBar.AddItem( StatusItem.Type.TotalLessonG, 0, 0 );
			staBar.AddItem( StatusItem.Type.PossesedG, Player.Instance.UserStatus.money );
		} );

		buttonGroupManager.AddButtonGroup( initTask, ( button ) =>
		{
			button.SetUnitEdit();
		}, ( button ) =>
		{
			// checkAll, decide and cardList are assigned in separate queued callbacks, so the
			// handlers that use one another rely on all of them existing before the user can tap.
			checkAll = button;
			button.SetCheckAll( isOn: true );
			button.ButtonTapped += () =>
			{
				// If anything is selected, a tap clears every check. Otherwise it checks as many
				// cards as the room left allows, for example 30 - 0 = 30 when nothing is selected.
				if( cardList.ListManager.IsSelected() )
				{
					cardList.ListManager.RemoveCheckAll();
				}
				else
				{
					int checkCount = 30 - cardList.ListManager.GetAllSelectedData().Count();

					cardList.ListManager.CheckAll( checkCount );
				}

				updateStatus();
			};
		}, ( button ) =>
		{
			decide = button;
			button.ChangeType( Title.GroupLesson, MessageID.ButtonLabelDecide );
			// Starts disabled; the OnSelectChange handler enables it once any card is selected.
			button.Disable();

			// Runs only after PlayAnimation in the tap handler. Leaving the scene therefore waits
			// for the button animation, and the selection is read again at that moment.
			button.AfterAnimation += () =>
			{
				NetworkModel.UserCard[] selectedCardArray = cardList.ListManager.GetAllSelectedData().Select( c => c.Card ).ToArray();
				SceneManager.Instance.Back( new GroupLessonLoadParameter( selectedCardArray ) );
			};

            button.ButtonTapped += () =>
            {
                NetworkModel.UserCard[] selectedCardArray =
                    cardList.ListManager.GetAllSelectedData()
                    .Select(c => c.Card)
                    .ToArray();

                // Over 30 selected cards, an error popup shows the limit and the handler returns
                // before the animation, so the scene stays open.
                if (selectedCardArray.Length > 30)
                {
                    BasePopUp<SimplePopup>.CreateInstance( ( popup ) =>
                    {
                        popup.AddTopInformation( MessageID.GroupLessonErrorCardOver, new object[] { 30 } );
                        popup.AddButton( MessageID.ButtonLabelYes );
                    } );

                    return;
                }

                button.PlayAnimation();
            };
		} );

		// Leaves out the base card so it cannot be offered as its own partner.
		NetworkModel.UserCard[] filteredUserCards = Player.Instance.UserCardList.Where( c => c != baseCard ).ToArray();

		CardListPage.CreateInstance( initTask, filteredUserCards, ( c ) =>
		{
			cardList = c;
			cardList.transform.SetParent( transform, false );

			if( baseCard != null )
			{
				cardList.ActiveSortFilterCategory = SortFilterCategory.GroupLessonFilter;
			}

			cardList.ListManager.Config.CanSelectLocked = false;
		    // True once exactly 30 selected cards are found in all data; the pick handler below
		    // uses it to decide whether check-all stays enabled.
		    cardList.ListManager.IsLimitSelect = () =>
		        cardList.ListManager.IsEqualSelectedCountInAllData( 30 );

            cardList.ListManager.OnPickuped += ( carditem ) =>
            {
                updateStatus();
            };

            cardList.ListManager.OnPickuped += ( carditem ) =>
            {
                // Check-all stays tappable while there is something selectable and room under the
                // limit, or while anything is selected so the selection can be cleared. It is put
                // in its check-all state only when nothing is selected.
                bool isEnabled = cardList.ListManager.SelectableDataCount > 0 && !cardList.ListManager.IsLimitSelect();
                bool isSelected = cardList.ListManager.IsSelected();

                checkAll.IsEnabled = isEnabled || isSelected;
                checkAll.SetCheckAll( !isSelected );
            };

			cardList.ListManager.OnSelectChange += ( isSelected ) =>
			{
				decide.IsEnabled = cardList.ListManager.GetAllSelectedData().Any() ;
				checkAll.SetCheckAll( !isSelected );
			};
		}, selectedCards );

        if( baseCard != null )
		{
			baseCardPanel.SetBaseCard( initTask, baseCard );
			baseCardPanel.GetComponent<Button>().onClick.AddListener( ()=>
			{
				BasePopUp<IdolDetailPopup>.CreateInstance( ( popup ) =>
				{
					popup.Manager.SetUserCard( baseCard, popup.Show );
				} );
			} );

			// An empty partner array gives the panel its starting figures before any partner is
			// chosen.
			baseCardPanel.Calculate( new NetworkModel.UserCard[ 0 ] );
		}

		startTask();
	}

	private void updateStatus()
	{
		// Recomputes everything from the current selection rather than tracking changes, so the
		// result is the same however the selection was reached. calculateCost comes from the base
		// class and is passed baseCard even when it is null.
		NetworkModel.UserCard[] partners = cardList.ListManager.GetAllSelectedData().Select( d => d.Card ).ToArray();

		staBar.ChangeValue( StatusItem.Type.SelectedIdol, partners.Length );
		staBar.ChangeValue( StatusItem.Type.TotalLessonG, calculateCost( baseCard, partners ) );
		baseCardPanel.Calculate( partners );
	}
}
