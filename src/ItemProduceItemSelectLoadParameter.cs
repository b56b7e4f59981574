/*
 * Carries the chosen card into the item select scene, with a flag asking that scene to open the
 * card's detail popup on start. The card is fixed; the flag can still be changed.
 */
using Donuts;
using Donuts.Model;
using Donuts.Network;

public class ItemProduceItemSelectLoadParameter : ISceneLoadParameter
{
	public ItemProduceItemSelectLoadParameter( NetworkModel.UserCard card , bool showPopup = false )
	{
		UserCard = card;
		ShowPopup = showPopup;
	}

	public NetworkModel.UserCard UserCard { get; private set; }
	public bool ShowPopup { get; set; }
}
