/*
 * Shows the boss reward icons and an auto-sell setting that expands and collapses with a size
 * tween. isNowShow tracks whether the setting is open. Each toggle blocks input for the length of
 * the tween and releases it in a one-shot onFinished listener. Picking a setting saves it to the
 * player's options and collapses the panel.
 */
using Donuts.Common;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PreBossRewardPanel : MonoBehaviour
{
	[SerializeField] RewardIcon[] rewardIcons;
	[SerializeField] uTools.uTweenSizeDelta tweenSize;
	[SerializeField] Button displayButton;
	[SerializeField] OptionAutoSellButton settingButton;
	[SerializeField] Button[] overlapButtons;
	Option option;
	bool isNowShow;

	public void Initialize (RewardData[] rewardDatas)
	{
		// During the tutorial the panel is never activated, and no buttons are wired up.
		if (SingletonBase<TutorialManager>.Instance.InTutorial)
		{
			return;
		}
		gameObject.SetActive(true);
		// rewardDatas must not be null and must not be longer than rewardIcons; icons beyond its
		// length keep their current state.
		for (int i=0; i<rewardDatas.Length; i++)
		{
			rewardIcons[i].gameObject.SetActive(true);
			rewardIcons[i].SetData(rewardDatas[i]);
		}
		option = Player.Instance.Option;
		settingButton.Initialize(option.Game.AutoSellStoryBattle);
		settingButton.Callback += () => hideAutoSellSettingItem(true);
		Action toggelAction = () =>
		{
			if (isNowShow)
			{
				hideAutoSellSettingItem();
			}
			else
			{
				showAutoSellSettingItem();
			}
		};
		overlapButtons.ForEach(d =>
		{
			d.AddTapSE();
			d.onClick.AddListener(() => toggelAction());
		});
		displayButton.AddTapSE();
		displayButton.onClick.AddListener(() => toggelAction());
		settingButton.ShowActiveOnly();
		// The setting value is an index into overlapButtons; only the button for the current value
		// is shown.
		overlapButtons[settingButton.Value].gameObject.SetActive(true);
	}

	void showAutoSellSettingItem()
	{
		isNowShow = !isNowShow;
		InputBlocker.Instance.Block();
		// The listener removes itself once it has run, so later Replays do not stack handlers.
		tweenSize.onFinished.AddListener(() =>
		{
			settingButton.ShowAll();
			InputBlocker.Instance.Release();
			tweenSize.onFinished.RemoveAllListeners();
		});
		tweenSize.Replay(uTools.PlayDirection.Forward);
	}

	void hideAutoSellSettingItem(bool isSave = false)
	{
		if (isSave)
		{
			// For a value of 2, the option is saved and only overlapButtons[2] stays active.
			var id = settingButton.Value;
			option.Game.AutoSellStoryBattle = id;
			option.Save();
			Copier.CopyProperty(option, Player.Instance.Option);
			overlapButtons.ForEach(d =>
			{
				d.gameObject.SetActive(false);
			});
			overlapButtons[id].gameObject.SetActive(true);
		}
		isNowShow = !isNowShow;
		InputBlocker.Instance.Block();
		settingButton.ShowActiveOnly();
		tweenSize.onFinished.AddListener(() =>
		{
			InputBlocker.Instance.Release();
			tweenSize.onFinished.RemoveAllListeners();
		});
		tweenSize.Replay(uTools.PlayDirection.Reverse);
	}
}
