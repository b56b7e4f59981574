/*
 * Area selection popup for a map icon. Initialize fills the shared header, wires the back button,
 * activates the map's cover and releases the input block. One of two SetData overloads then fills
 * either the story node list or the legend list. Both overloads pass a voice download record to
 * the common part, which shows or hides the voice button and picks its sprite from the download
 * state. Initialize must run before either SetData, since commonPart is only assigned there.
 */
using UnityEngine;
using UnityEngine.UI;
using Donuts.Master;
using System.Linq;
using Donuts.Common;
using Donuts.Master.Network;
using Donuts;
using Donuts.SSTable;

public class AreaListPopup : BasePopUp<AreaListPopup>
{
	private const int FirstViewID = 2021;

	AreaListPopupCommonPart commonPart;


	public void Initialize(MapManager mapManager, MapIconMaster icon)
	{
		commonPart = GetComponentInChildren<AreaListPopupCommonPart>(true);
		commonPart.Initialize(icon);
		backgroundImage.enabled = false;
		setBackButton();
		mapManager.PopupCover.gameObject.SetActive(true);
		releaseShowBlock();
	}

	public void SetData(StoryData[] stories)
	{
		// Outside the tutorial the voice record is looked up from the first story's city, so
		// stories needs at least one entry here.
		if(!Donuts.Common.SingletonBase<TutorialManager>.Instance.InTutorial){
			VoiceDownloadMaster master = VoiceDownloadMaster.GetByPK(1L, stories[0].CityId);
			commonPart.SetVoiceMaster(master);
		}
		GetComponentInChildren<AreaListPopupStorySelect>(true).Show(stories);
		this.HideChildTween();
		setUnderAdvOrder();

		// 砦画面の初見Advを再生する
		AdvPlayer.CheckFirstView(FirstViewID);
	}

	public void SetData(NetworkModel.UserLegend[] legends)
	{
		// The first legend supplies the voice record, so legends needs at least one entry.
		var data = legends.Select(legend => new LegendListData(legend)).ToList();
		commonPart.SetVoiceMaster(data[0].VoiceMaster);

		LegendListManager manager = main.GetComponentsInChildren<LegendListManager>(true)[0];
		manager.gameObject.SetActive(true);
		manager.MakeList(data);
		this.HideChildTween();
	}
}

/// ポップアップ内共通部分のスクリプト
public class AreaListPopupCommonPart : MonoBehaviour
{
	[SerializeField] Text episodeName;
	[SerializeField] Text cityName;
	[SerializeField] Button voiceButton;
	[SerializeField] Sprite voiceDownloadSprite;
	[SerializeField] Sprite voiceDeleteSprite;

	VoiceDownloadMaster voiceMaster;

	public void Initialize(MapIconMaster icon)
	{
		episodeName.text = getEpisodeText(icon);
		cityName.text = icon.CityName;
		// Shifts the voice button right by half the current screen width.
		voiceButton.transform.AddPositionX(ScreenManager.CurrentResolution.x / 2);
		voiceButton.onClick.AddListener(() =>
		{
			voiceMaster.ShowConfirmPopup(onVoiceStateChange);
		});
		voiceButton.AddTapSE();
	}

	string getEpisodeText(MapIconMaster icon)
	{
		switch((MapType)icon.MapType)
		{
		case MapType.Legend:
			return MessageManager.GetMessage(MessageID.LegendBoss);
		case MapType.Daily:
			return MessageManager.GetMessage(MessageID.DailyScout);
		default:
			var master = StoryEpisodeMaster.GetByPK(
				Donuts.Common.SingletonBase<TutorialManager>.Instance.InTutorial ? 0 : icon.CityId);
			return master.IdString + " " + master.Name;
		}
	}

	void onVoiceStateChange()
	{
		voiceButton.image.sprite = voiceMaster.IsDownloaded() ?
			voiceDeleteSprite : voiceDownloadSprite;
	}

	public void SetVoiceMaster(VoiceDownloadMaster master)
	{
		this.voiceMaster = master;
		// A null master hides the voice button, and the sprite is refreshed only when a master is
		// present.
		voiceButton.gameObject.SetActive(voiceMaster != null);
		if(voiceMaster != null)
		{
			onVoiceStateChange();
		}
	}
}
