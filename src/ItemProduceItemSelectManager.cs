/*
 * Sets up the item select screen from its load parameter: the potential panel shows the card and
 * the item panel is initialized on initTask. If the parameter asks for it, the card's detail popup
 * opens on its third tab once the queue finishes, using the card stored in the player session, and
 * closing the popup refreshes the panel.
 */
using Donuts;
using Donuts.Model;
using Donuts.Network;
using Donuts.UI;
using Donuts.View;
using UnityEngine;

public class ItemProduceItemSelectManager : SceneBase
{
	[SerializeField]
	private ItemProduceCardPotentialPanel cardPotentialPanel;
	[SerializeField]
	private ItemProduceItemSelectPanel itemPanel;

	protected override Title title
	{
		get
		{
			return Title.ItemProduceItemSelect;
		}
	}

	private void Start()
	{
		var loadParam = SceneManager.Instance.LoadParameter as ItemProduceItemSelectLoadParameter;

		// Without an ItemProduceItemSelectLoadParameter, nothing is initialized and startTask is
		// not called.
		if( loadParam != null )
		{
			initialize( loadParam.UserCard );

			startTask( () =>
			{
				if( loadParam.ShowPopup )
				{
					Ticker.IsEnabled = true;

					BasePopUp<IdolDetailPopup>.CreateInstance( ( popup ) =>
					{
						popup.OnClose += () =>
						{ 
							// Refreshes from the load parameter's card, not the session card shown
							// in the popup.
							cardPotentialPanel.UpdateInfo( loadParam.UserCard );
						};

						popup.Manager.SetUserCard( Player.Instance.GetSession<NetworkModel.UserCard>( SessionKey.ItemProduceItemSelect ) , () =>
						{
							popup.Show();
							popup.Manager.Tabs[TabLocation.Third].Select( true );
						} , isNew: false
						);
					} );
				}
			} );
		}
	}

	private void initialize( NetworkModel.UserCard card)
	{
		cardPotentialPanel.Initialize();
		cardPotentialPanel.UpdateInfo( card );
		itemPanel.Initialize( initTask, card );
	}
}
