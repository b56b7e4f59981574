/*
 * Story selection panel. Show fills one StoryNode per story and picks up the first one. In the
 * tutorial it also plays a scenario, then shows a pointer arrow. Pickup moves the highlight, swaps
 * the background and screenshot, and shows one reward icon per reward of the node. OnStoryClear
 * marks a node cleared and moves the pickup to the next node.
 */
using UnityEngine;
using Donuts;
using UnityEngine.UI;
using Donuts.Master;
using Donuts.SSTable;
using Donuts.Common;
using Donuts.Master.Network;
using MiniJSON;
using Donuts.Network;

public class AreaListPopupStorySelect : MonoBehaviour
{
	private const int TutorialScenarioId = 2;
	[SerializeField] RawImage ssImage;
	[SerializeField] RewardIcon[] rewards;
	[SerializeField] StoryNode[] nodes;
	readonly Vector2 TutorialArrowPosition = new Vector2(196f, 219f);
	AreaBGAnimation backAnimation;

	public StoryNode PickupNode{ get; private set; }

	public void Show(StoryData[] stories)
	{
		gameObject.SetActive(true);
		// Nodes beyond the story count keep whatever state they had, and stories must not
		// outnumber nodes.
		for(int i=0; i<stories.Length; i++)
		{
			nodes[i].SetData(stories[i]);
		}
		Pickup(nodes[0]);

		if(Donuts.Common.SingletonBase<TutorialManager>.Instance.InTutorial){
			Donuts.Common.SingletonBase<TutorialManager>.Instance.PlayADV(TutorialScenarioId, () =>{
				SingletonMonoBehaviour<TutorialPointerManager>.Instance.Show(TutorialArrowPosition);
			});
		}
	}

	public void Pickup(StoryNode node)
	{
		if(PickupNode != null){
			PickupNode.RemovePickup();
		}
		PickupNode = node;
		PickupNode.Pickup();
		// The background animation is looked up once and then cached.
		if(backAnimation == null){
			backAnimation = FindObjectOfType<AreaBGAnimation>();
		}
		backAnimation.ChangeBackground(node.Data.BgImageName);
		Donuts.Common.SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(node.Data.SsImageName, tex => ssImage.texture = tex, 1f);

		// Every reward icon is hidden first, so switching to a node with fewer rewards leaves no
		// stale icons.
		rewards.ForEach(r => r.gameObject.SetActive(false));
		for(int i=0; i<node.RewardDatas.Length; i++)
		{
			rewards[i].gameObject.SetActive(true);
			rewards[i].SetData(node.RewardDatas[i]);
		}
	}

	public void OnStoryClear(StoryNode node)
	{
		node.UpdateStatus(StoryStatus.Clear);
		// 次のノードをピックアップする
		var next = nodes.Next(node);
		if(next != null)
		{
			next.UpdateStatus(StoryStatus.New);
			Pickup(next);
		}
	}
}
