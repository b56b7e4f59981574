/*
 * Shows the reward for maxing intimacy with a card. When the reward includes a scenario, the OK
 * button is replaced by voice-off and voice-on choices that play it.
 */
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;

public class IntimatePopup : FlatPopup<IntimatePopup>
{
	private ScenarioMaster scenario;
	private Button ok;
	private Button[] destroyTargets;

	public void SetData(CardReward reward)
	{
		var master = reward.Icon.Master;
		this.getChild<CardIcon>("CardIcon").SetData(master);
		ok = setOKButton();
		ok.onClick.AddListener(Hide);
		setCloseButton(false);

		// text
		string cardName = master.CardName;
		this.getChild<Text>("Text").text = MessageManager.GetMessage(MessageID.LiveStageIntimateMax, cardName);
		var rewardData = new RewardData(reward.maxIntimateRewardKind, 0, 0);
		string rewardName = rewardData.Name;
		string rewardText = MessageManager.GetMessage(MessageID.LiveStageIntimateMaxReward, reward.rewardNum, rewardName);
		// Only a positive scenario id adds the scenario line and the voice buttons; otherwise the
		// popup closes through OK.
		if (reward.maxIntimateScenario > 0)
		{
			rewardText += MessageManager.GetMessage(MessageID.LiveStageIntimateMaxScenario);
			scenario = ScenarioMaster.GetByPK(reward.maxIntimateScenario);
			setAdv();
		}
		this.getChild<Text>("Reward").text = rewardText;
	}

	private void setAdv()
	{
		ok.gameObject.SetActive(false);
		var voiceOff = this.getChild<Button>("VoiceOff");
		voiceOff.onClick.AddListener(playAdv);
		var voiceOn = this.getChild<Button>("VoiceOn");
		voiceOn.onClick.AddListener(() =>
		{
			ConnectingManager.Instance.Activate();
			InputBlocker.Instance.Block();
			var voice = VoiceDownloadMaster.GetByPK(scenario.VoiceType, scenario.VoiceId);
			voice.DownloadVoice(this, () =>
			{
				ConnectingManager.Instance.Deactivate();
				InputBlocker.Instance.Release();
				playAdv();
			}, () =>
			{
				ConnectingManager.Instance.Deactivate();
				InputBlocker.Instance.Release();
				SimplePopup.OkMessageWindow(MessageID.ConnectionFailed, playAdv);
			});
		});
		destroyTargets = new Button[] { voiceOff, voiceOn };
		foreach (var target in destroyTargets)
		{
			target.gameObject.SetActive(true);
			target.AddTapSE();
		}
	}

	private void playAdv()
	{
		scenario.MarkRead(() =>
		{
			// Both choice buttons are destroyed before playback so the scenario cannot be started
			// twice.
			destroyTargets.ForEach(i => Destroy(i.gameObject));
			AdvPlayer.CreateInstance(scenario.TxtPath, (AdvPlayer player) =>
			{
				// The popup hides while the player runs and reappears on Finish, with OK restored
				// for closing.
				gameObject.SetActive(false);
				ok.gameObject.SetActive(true);
				player.Finish += () =>
				{
					gameObject.SetActive(true);
				};
				player.Play(true, true, true, AdvPlayer.SkipType.HasRecollection);
			}, null, null);
		});
	}
}
