/*
 * Holds the sorted list of selectable gachas and the carousel built from them. Initialize blocks
 * input, sorts the list by release type, then end time, then release item, and builds one node per
 * gacha. Each node gets a release callback that updates its own list entry in place. The carousel
 * starts on the selected gacha if it is Open, otherwise on the first one, and when ready it
 * releases input, resets its position and activates. The decide button acts on the picked-up
 * gacha. DeleteGachaList sets the list to null, which GachaSelectGachaButton treats as a signal to
 * fetch it again.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Donuts;
using Donuts.Common;

public class GachaSelectGachaManager : ConditionalGachaManagerBase
{
	public List<NetworkModel.Gacha> GachaList { get; private set; }
	protected override Vector2 nodePadding { get { return new Vector2(31, 0); } }
	private UnityEngine.Events.UnityAction decideAction;

	public void Initialize(NetworkModel.Gacha[] gachaList, NetworkModel.Gacha selectedGacha)
	{
		InputBlocker.Instance.Block();
		gameObject.SetActive(true);
		GachaList = gachaList
			.OrderBy((g) => g.releaseType)
			.ThenBy((g) => g.endTime)
			.ThenBy((g) => g.releaseItemId)
			.ToList();
		var nodes = GachaList.Select((gacha) =>
		{
			var node = Instantiate(nodeBase) as GachaSelectGachaCarouselNode;
			// Captured per node so a release updates the same list entry that decideAction later
			// reads.
			var gachaBack = gacha;
			node.Initialize(this, gacha, (endTime) => 
			{ 
				gachaBack.UpdateEndTime(endTime);
				gachaBack.UpdateReleaseType(GachaReleaseType.Open);
				return gachaBack;
			});
			return node as GachaSelectGachaCarouselNode; 
		}).ToArray();
		var selectedIndex = GachaList.FirstIndexOf((g) => g.releaseItemId == selectedGacha.releaseItemId);
		// For example, if the selected gacha is still locked, the carousel starts at index 0
		// instead of its own index.
		var pickupIndex = GachaList[selectedIndex].releaseType == (long)GachaReleaseType.Open ? selectedIndex : 0;
		initializeCarousel(nodes, pickupIndex, () => 
		{
			InputBlocker.Instance.Release(); 
			transform.position = Vector3.zero; 
			Activate();
		});
		// Removes the listener from an earlier Initialize so each decide tap runs only once.
		if(decideAction != null)
		{
			decideButton.onClick.RemoveListener(decideAction);
		}
		decideAction = () =>
		{
			// Reads the picked-up index at tap time, so it follows the carousel's current
			// position.
			var gacha = GachaList[carousel.PickupIndex];
			// A gacha that is still running goes to OnDecide; an ended one shows an end popup that
			// reloads the gacha scene.
			if(gacha.endTime - Utility.GetUnixTime() > 0L)
			{
				OnDecide(gacha);
			}
			else
			{				
				BasePopUp<LegoPopup>.CreateInstance((popup) =>
				{
					var gachaName = gacha.gachaDetails.First().gachaName;
					popup.UpdateTitle(MessageID.ButtonLabelConfirm);
					popup.AddText(MessageManager.GetMessage(MessageID.GachaEnd, gachaName));
					popup.AddButton("OK", null, SE.ButtonTap);
					popup.OnClose += () => { SceneManager.Instance.LoadScene(Scene.Gacha); };
					popup.Show();
				});
			}
		};
		decideButton.onClick.AddListener(decideAction);
	}

	public override void Activate()
	{
		base.Activate();
		(carousel.PickupNode as GachaSelectGachaCarouselNode).UpdateTimer();
	} 

	public void DeleteGachaList()
	{
		GachaList = null;
	}
}
