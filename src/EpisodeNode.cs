/*
 * Renders one episode row and routes its buttons. ChangeData binds the row's data, showing the
 * lock button and release condition for closed rows along with the new badge and subtitle strip,
 * and then updateVoiceButton and UpdateData refresh the voice and pick styling. Voice and lock
 * taps first pick an unpicked row; the lock tap stops there, so a second tap is needed to act on
 * the lock.
 */
using MessagePack;
using NetworkModel;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Donuts.Network;

public class EpisodeNode : ListNodeBase<BaseEpisodeListData, EpisodeListManager, EpisodeScrollList> {
    [SerializeField] private EllipsisText title = null;
	[SerializeField] private Text subTitle = null;
	[SerializeField] private Text releaseConditionNum = null;
    [SerializeField] private Color32 normalColor = new Color32();
    [SerializeField] private Color32 pickupedColor = new Color32();
	[SerializeField] private Button voiceDownloadButton = null;  
	[SerializeField] private Button lockButton = null;
	[SerializeField] private Image subTitleBase = null;
	[SerializeField] private Image newImage = null;
    [SerializeField] private Image releaseConditionImage = null;
	[SerializeField] private Sprite voiceDownloadSprite = null;
	[SerializeField] private Sprite voiceDeleteSprite = null;
	[SerializeField] private List<Sprite> releaseConditionSprites = null;
	[SerializeField] private GameObject arrow = null;

	private void Start() {
		IsSelectable = true;
		voiceDownloadButton.AddTapSE();
		voiceDownloadButton.onClick.AddListener(() => {
			if (!Data.IsPickuped) { Pickup(); }
			// Refreshes the back parameter before the popup opens; the popup's completion then
			// refreshes this row's voice icon.
			listManager.UpdateLoadParameter();
			VoiceDownloadMaster.ShowConfirmPopup(Data.VoiceMasterList, Data.Title, 
                () => updateVoiceButton());
		});
		lockButton.AddTapSE();
		lockButton.onClick.AddListener(() => {
			if (!Data.IsPickuped) { Pickup(); return; }
			Data.OnTapLock();
		});
	}

	public override void ChangeData(int dataId, IListData data) {
		Data = data as BaseEpisodeListData;
        lockButton.gameObject.SetActive(!Data.IsOpen);
		if (!Data.IsOpen) {
			setLockImage();
		}
		newImage.gameObject.SetActive(Data.HasNew);
		title.Text = Data.Title;
		subTitle.text = Data.SubTitle;
		subTitleBase.gameObject.SetActive(!string.IsNullOrEmpty(Data.SubTitle));
		updateVoiceButton();
		UpdateData();
	}
		
	public override void UpdateData() {
		base.UpdateData();
		if (Data != null) {
            title.SetActive(Data.IsPickuped);
			subTitleBase.color = !Data.IsPickuped ? normalColor : pickupedColor;
			arrow.SetActive(Data.IsPickuped);
		}
	}

	private void updateVoiceButton() {
		var list = Data.VoiceMasterList;
		var allDownloaded = list.All(v => v.IsDownloaded());
		// The button is hidden when the row has no voices. The sprite offers download while any
		// voice is missing and delete once all are downloaded.
		voiceDownloadButton.gameObject.SetActive(list.Count() > 0);
		voiceDownloadButton.image.sprite = !allDownloaded ? voiceDownloadSprite : voiceDeleteSprite;
		// Also refreshes the manager's overall voice button, since this row's download state feeds
		// into it.
		listManager.UpdateVoiceDownloadButton();
	}

	private void setLockImage() {
		releaseConditionNum.alignment = TextAnchor.MiddleCenter;
		releaseConditionNum.text = MessageManager.GetMessage(MessageID.ScenarioReleaseCondition);

		var releaseMaster = Data.ReleaseMaster;
		var hasReleaseMaster = releaseMaster != null;

		// The generic condition message is centred, and a release master with its own text
		// replaces it right-aligned. Without a release master, sprite index 0 is used.
		if (hasReleaseMaster && !string.IsNullOrEmpty(releaseMaster.ReleaseConditionText)) {
			releaseConditionNum.alignment = TextAnchor.MiddleRight;
			releaseConditionNum.text = releaseMaster.ReleaseConditionText;
		}
		var index = hasReleaseMaster ? releaseMaster.ReleaseSpriteIndex : 0;
		releaseConditionImage.sprite = releaseConditionSprites[index];
	}
}
