/*
 * Lists the player's cards that pass canProduce in a single-select card list, shows their count in
 * the status bar and previews a picked card in the potential panel. Deciding on a selectable card
 * loads the item select scene with that card. Applying a filter clears the preview.
 */
using Donuts;
using Donuts.Network;
using Donuts.UI;
using Donuts.View;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemProduceCardSelectManager : SceneBase
{
	[SerializeField]
	private ItemProduceCardPotentialPanel cardPotentialPanel;
	[SerializeField]
	private StatusBar status;

	private CardListManager cardList;
	private List<NetworkModel.UserCard> cards = new List<NetworkModel.UserCard>();

	protected override Title title
	{
		get
		{
			return Title.ItemProduceCardSelect;
		}
	}

	private void Start()
	{
		// Filtered once at start; the status bar count is the size of this filtered list.
		cards = Player.Instance.UserCardList.Where( canProduce ).ToList();
		
		status.AddItem( StatusItem.Type.TargetMembers, cards.Count );
		
		cardPotentialPanel.Initialize();

		CardListPage.CreateInstance( initTask, cards, ( c ) =>
		{
			c.transform.SetParent( transform, false );

			c.ShowInfoPanel = false;
			c.ActiveSortFilterCategory = SortFilterCategory.ItemProduceFilter;
			// Single selection, and cards used in units, event units or profiles stay selectable
			// here.
			c.ListManager.Config.IsMultiSelect = false;
			c.ListManager.Config.CanSelectUseUnit = true;
			c.ListManager.Config.CanSelectEventUnit = true;
			c.ListManager.Config.CanSelectUseProfile = true;
			c.FilterButton.OnDecide += cardPotentialPanel.ClearInfo;

			cardList = c.ListManager;
            cardList.OnPickuped += ( data ) =>
			{
				cardPotentialPanel.UpdateInfo( data.Card );
			};

			// onDecided ignores cards that are not marked selectable.
			cardList.OnDecided += onDecided;
			cardList.NoCardType = MessageID.NoCardWarningItemProduce;
		} );

		startTask();
	}

	private void onDecided( CardListData data )
	{
		if( data.IsSelectable )
		{
			var loadParam = new ItemProduceItemSelectLoadParameter( data.Card );
			SceneManager.Instance.LoadScene( Scene.ItemProduceItemSelect, loadParam, hasInterval: false, forceReload: false );
		}
	}

	private bool canProduce( NetworkModel.UserCard c )
	{
		// A card qualifies when its rarity id is above 1, its type id is not 11, and it has a
		// skill or type potential above zero. For example, rarity 2, type 3, SkillPotential 0 and
		// TypePotential 5 pass.
		return isOverBS(c) &&
			haveCardType(c) &&
			( haveSkillPotential( c ) ||
			haveTypePotential( c ) );
	}

	private bool haveCardType( NetworkModel.UserCard c )
	{
		return ( c.Master.CardTypeId != 11 );
	}

	private bool isOverBS( NetworkModel.UserCard c )
	{
		return ( c.Master.RarityId > 1 );
	}

	private bool haveLeaderSkill( NetworkModel.UserCard c )
	{
		return ( c.Master.LeaderSkillId > 0 );
	}

	private bool haveSkillPotential( NetworkModel.UserCard c )
	{
		return ( c.Master.SkillPotential > 0 );
	}

	private bool haveTypePotential( NetworkModel.UserCard c )
	{
		return ( c.Master.TypePotential > 0 );
	}
}
