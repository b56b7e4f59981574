/*
 * One selectable entry in the story select panel. SetData stores the story, collects its rewards
 * for the player's user type and applies its status. UpdateStatus shows the matching icon and
 * rebinds the button, leaving Disable nodes without a tap handler. The first tap picks the node up
 * in the panel. A second tap on the picked-up node decides: non-battle stories play their scenario
 * or offer the episode, and battle stories go to the pre-battle scene, after their scenario where
 * one is set.
 */
using UnityEngine;
using Donuts.Master;
using System.Linq;
using UnityEngine.UI;
using Donuts;
using Donuts.Master.Network;
using Donuts.Common.SimpleSerializer;
using Donuts.SSTable;
using Donuts.Common;
using Donuts.Network;

public class StoryNode : MonoBehaviour
{
	[SerializeField] AreaListPopupStorySelect panel;
	[SerializeField] Sprite normalSprite;
	[SerializeField] Sprite pickupSprite;
	[SerializeField] Button button;
	[SerializeField] EllipsisText title;
	[SerializeField] Text areaName;
	[SerializeField] GameObject battleIcon;
	[SerializeField] GameObject newIcon;
	[SerializeField] GameObject clearIcon;
	[SerializeField] GameObject arrow;
	[SerializeField] GameObject cover;

	public StoryData Data{ get; private set; }
	public RewardData[] RewardDatas{ get; private set; }

	public void SetData(StoryData data)
	{
		gameObject.SetActive(true);
		this.Data = data;
		RewardDatas = StoryRewardMaster.FindAll((StoryRewardMaster m) =>
										{
											return m.StoryId == data.StoryId &&
													m.UserTypeId == Player.Instance.UserStatus.userTypeId;
										}).Select(m => new RewardData((long)m.RewardType, (long)m.RewardId, 0L)).ToArray();

		areaName.text = data.AreaName;
		battleIcon.SetActive(data.BattleFlg);
		UpdateStatus(data.Status);
		title.Deactivate();
	}

	public void UpdateStatus(StoryStatus status)
	{
		Data.ChangeStatus(status);
		newIcon.SetActive(status == StoryStatus.New);
		clearIcon.SetActive(status == StoryStatus.Clear);
		cover.SetActive(status == StoryStatus.Disable);
		// Listeners are cleared before rebinding, so repeated status changes do not stack onTap.
		button.onClick.RemoveAllListeners();
		if(status != StoryStatus.Disable)
		{
			button.AddTapSE();
			button.onClick.AddListener(onTap);
			title.Text = Data.StoryName;
		}
	}

	void onTap()
	{
		if(panel.PickupNode != this)
		{
			panel.Pickup(this);
			return;
		}

		if(!Data.BattleFlg)
		{
			onDecideNoBattle();
		}
		else
		{
			onDecideBattle();
		}
	}

	void onDecideNoBattle()
	{
		// A story that is not New only offers to open its episode through a confirmation popup.
		if(Data.Status != StoryStatus.New)
		{
			BasePopUp<SimplePopup>.CreateInstance(popup =>
			{
				popup.AddTopInformation(MessageID.StorySelectConfirm);
				popup.AddButton(MessageID.ButtonLabelGoEpisode, goEpisode);
			}, PopUpAlphaType.Light);
		}
		else
		{
			// For a New story the clear request is sent first. The ticker is paused and turned
			// back on only on error. On success the before-scenario plays, and the panel marks
			// this node cleared when it finishes.
			Ticker.IsEnabled = false;
			var req = ApiClient.Instance.MakeRequest<NetworkModel.ResStoryClear>(new StringParam<int>("storyId", Data.StoryId));
			req.OnSuccess += _ => 
			{
				AdvPlayer.CreateInstance(Data.BeforeScenario.TxtPath, player =>
				{
					player.Play(true, true, true, AdvPlayer.SkipType.HasRecollection);
					player.Finish += () =>
					{
						panel.OnStoryClear(this);
					};
				});
			};
			req.OnError += _ => Ticker.IsEnabled = true;
			StartCoroutine(req.Connect());
		}
	}

	void onDecideBattle()
	{
		// With a before-scenario id of 0 the battle loads directly.
		if(Data.BeforeScenarioId == 0)
		{
			goBattle();
		}
		else
		{
			if(Data.Status != StoryStatus.New)
			{
				BasePopUp<SimplePopup>.CreateInstance(popup =>
				{
					popup.AddTopInformation(MessageID.StorySelectConfirm);
					popup.AddButton(MessageID.ButtonLabelBattleAgain, goBattle
						, MessageID.ButtonLabelGoEpisode, goEpisode);
				}, PopUpAlphaType.Light);
			}
			else
			{
				// A New battle story plays its scenario first and loads the battle when it
				// finishes; this player is not auto-destroyed.
				AdvPlayer.CreateInstance(Data.BeforeScenario.TxtPath, player =>
				{
					player.Play(true, false, true, AdvPlayer.SkipType.HasRecollection);
					player.AutoDestroy = false;
					player.Finish += goBattle;
				});
			}
		}
	}

	void goBattle()
	{
		var param = new StoryPreBossBattleLoadParameter(Data.StoryId, RewardDatas);
		SceneManager.Instance.LoadScene(Scene.PreBossBattle, param);
	}

	void goEpisode()
	{
		var data = new EpisodeLoadParameter.LayerConfig(Data.BeforeScenario.ScenarioId, 0, 0);
		SceneManager.Instance.LoadScene(Scene.Episode, new EpisodeLoadParameter(data));
	}

	public void Pickup()
	{
		button.image.sprite = pickupSprite;
		title.Activate();
		arrow.SetActive(true);
	}

	public void RemovePickup()
	{
		button.image.sprite = normalSprite;
		title.Deactivate();
		arrow.SetActive(false);
	}
}
