/*
 * Wraps one scenario as a playable row. Open and new state is looked up by scenario id through the
 * list manager, and a new row also counts as open. A lock tap either runs the release flow through
 * the release master and a server request, or shows a hint message for certain layer kinds.
 * Deciding the row plays the scenario, first marking it read when it is new.
 */
using System.Collections.Generic;
using Donuts.Network;
using Donuts.Common;
using NetworkModel;
using LitJson;
using System;

public class PlayableEpisodeListData : BaseEpisodeListData {
	const int IntimateLayer2Id = 401;
	const int MailLayer2Id = 402;

	public PlayableEpisodeListData(ScenarioMaster master, EpisodeListManager listManager) {
		Master = master;
		this.listManager = listManager;
		ReleaseMaster = ScenarioReleaseMaster.GetByPK(new long[]{Master.ScenarioId});
		Title = Master.Title;
		SubTitle = Master.Subtitle;
		// Image paths with this prefix go to the character image slot; any other path is treated
		// as a screenshot.
		if (Master.ImgPath.StartsWith("card_chara_")) {
			CharaImagePath = Master.ImgPath;
		} else {
			ScreenShotPath = Master.ImgPath;
		}
	}

	public override bool IsAllOpen {
		get {
			return listManager.IsDataAllOpen(Master.ScenarioId);
		}
	}

	public override bool IsOpen {
		get {
			return listManager.IsDataOpen(Master.ScenarioId) || HasNew;
		}
	}

	public override bool HasNew {
		get {
			return listManager.IsDataNew(Master.ScenarioId);
		}
	}



	#region protected
	protected override IEnumerable<VoiceDownloadMaster> getVoiceMasterList() {
		// Yields exactly one entry, which is looked up when enumerated.
		yield return VoiceDownloadMaster.GetByPK(Master.VoiceType, Master.VoiceId);
	}

	protected override IEnumerable<ScenarioMaster> getMasterList() {
		yield return Master;
	}
	#endregion

	public override void OnTapLock() {
		if (ReleaseMaster != null) {
			listManager.UpdateLoadParameter();
			if (ReleaseMaster.CanRelease()) {
				ReleaseMaster.ShowConfirmPopup(this, episodeReleaseConnection);
			} else {
				ReleaseMaster.ShowShortagePopup();
			}
		} else {
			// Without a release master, only these two Layer2 values show a hint, and other rows
			// do nothing on tap.
			if (Master.Layer2 == IntimateLayer2Id) {
				var cardName = CardMaster.GetByPK(Master.Layer4).CardName;
				var str = MessageManager.GetMessage(MessageID.ScenarioReleaseIntimate, cardName);
				SimplePopup.OkMessageWindow(str);
			} else if (Master.Layer2 == MailLayer2Id) {
				SimplePopup.OkMessageWindow(MessageID.ScenarioReleaseMail);
			}
		}
	}

	private void episodeReleaseConnection() {
		var client = ApiClient.Instance;
		var request = client.MakeRequest<ResScenarioRelease>(
			new StringParam<long>("scenarioId", Master.ScenarioId)
		);

		// On success, the returned status and item are copied into the player before the manager
		// registers the episode as new and refreshes the rows.
		request.OnSuccess += (res) => {
			if (res.userStatus != null) {
				Copier.CopyProperty(res.userStatus, Player.Instance.UserStatus);
			}
			if (res.userItem != null) {
				Player.Instance.UpdateItem(res.userItem.itemId, res.userItem.itemNum);
			}
			listManager.OnReleaseEpisode(Master.ScenarioId);
			SimplePopup.OkMessageWindow(MessageID.ScenarioReleaseComplete);
		};
        listManager.StartCoroutine(request.Connect());
	}

	public override void OnDecide() {
        Action play = () => {
            AdvPlayer.CreateInstance(Master.TxtPath, player => {
                player.Play(true, true, true, AdvPlayer.SkipType.Normal);
            });
        };
        if (!HasNew) {
            play();
            return;
        }
        // Marks the episode read first; once that completes, it updates the local state and plays.
        Master.MarkRead(() => {
            listManager.OnReadNewEpisode(Master.ScenarioId);
            play();
        });
    }
}
