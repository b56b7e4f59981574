/*
 * Builds one carousel node per card id and reports the picked card's id through OnDecide when the
 * decide button is tapped.
 */
using System;
using System.Linq;

public class GachaSelectCardManager : ConditionalGachaManagerBase
{
	public void Initialize(long[] cardIds, int pickupIndex, Action callback)
	{
		// Added before initialize adds changeSelectedNode, so OnDecide runs first on each tap.
		decideButton.onClick.AddListener(delegate
		{
			OnDecide(cardIds[carousel.PickupIndex]);
		});
		GachaSelectCardCarouselNode[] array = cardIds.Select(delegate(long id)
		{
			GachaSelectCardCarouselNode cardNode = UnityEngine.Object.Instantiate(nodeBase) as GachaSelectCardCarouselNode;
			cardNode.Initialize(id);
			return cardNode;
		}).ToArray();
		initialize(array, pickupIndex, callback);
	}
}
