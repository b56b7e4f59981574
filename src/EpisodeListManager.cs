/*
 * Drives the episode browser by building rows for the current layer, filtering them through a
 * three-way toggle, showing the picked row's images and buttons, and keeping SceneManager's back
 * parameter in step with the breadcrumb path. Initialize must run first, because it stores the
 * load parameter that every open/new check and the voice list read. CreateNextData replaces
 * allDatas with either sub-layer rows or playable rows and pushes a breadcrumb that re-enters the
 * same layer, and updateToggles then reloads the scroll list. The release and read callbacks add
 * the id to the episode info and refresh the rows in place.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Donuts.Common;
using Donuts.Network;
using AdvKit.Internal;
using NetworkModel;
using LitJson;

public class EpisodeListManager : ListManagerBase<BaseEpisodeListData, EpisodeScrollList> {
	private const int ListPositionX = 167;
	[SerializeField] private BreadCrumbsManager breadCrumbsManager = null;
	[SerializeField] private RawImage screenShot = null;	
	[SerializeField] private RawImage charaImage = null;
	[SerializeField] private EpisodeToggle toggle = null;
	[SerializeField] private Button summaryButton = null;
	[SerializeField] private Button voiceDownloadButton = null;
	[SerializeField] private Button characterShowButton = null;
	[SerializeField] private EpisodeCharacterPopup characterPopup = null;

	System.Action onReleaseEpisode = null;
	System.Action onReadNewEpisode = null;

	EpisodeLoadParameter param = null;

	readonly LegoPopup.TextConfig PopupTextConfig = new LegoPopup.TextConfig(22, 0.7f, TextAnchor.MiddleCenter);

	IEnumerable<BaseEpisodeListData> allDatas = null;

	/// <summary>
	/// With a positive CharacterId the whole voice master table is used; otherwise only the voices
	/// reachable from the loaded layer tree are used.
	/// </summary>
	List<VoiceDownloadMaster> voiceMasters {
		get {
            var masters = MasterBase<VoiceDownloadMaster>.Load();
			if (param.CharacterId <= 0) {
				masters = param.JsonData.GetVoiceMastersRecursively().ToList();
			}
			return masters;
		}
	}

	public void Initialize(System.Action onReleaseEpisode, System.Action onReadNewEpisode, System.Action callback) {
		this.onReleaseEpisode = onReleaseEpisode;
		this.onReadNewEpisode = onReadNewEpisode;
		param = SceneManager.Instance.LoadParameter as EpisodeLoadParameter;
		toggle.Initialize(
            () => {
                Reload(allDatas.Where(d => !d.IsAllOpen).ToList());
            },
            () => {
                Reload(allDatas.Where(d => d.HasNew).ToList());
            }, 
            () => {
                Reload(allDatas.ToList());
            }
        );

		summaryButton.AddTapSE();
		summaryButton.onClick.AddListener(() => {
			// Summary is read at tap time, so it belongs to whichever row is picked when tapped.
			var summary = PickupedData.Summary;
			BasePopUp<LegoPopup>.CreateInstance(popup => {
				popup.UpdateTitle(MessageID.ScenarioSummary);
				popup.AddText(summary, PopupTextConfig);
				popup.AddButton("OK", null, SE.ButtonTap);
			});
		});
		OnWarning += () => {
			summaryButton.interactable = false;
		};

		voiceDownloadButton.AddTapSE();
		voiceDownloadButton.onClick.AddListener(() => {
			string title = null;
			if (param.CharacterId <= 0) {
				title = param.JsonData.title;
			}
			VoiceDownloadMaster.ShowConfirmPopup(voiceMasters, title);
			// Hands SceneManager a parameter describing the current breadcrumb path and pick.
			UpdateLoadParameter();
		});
		UpdateVoiceDownloadButton();

		characterShowButton.AddTapSE();
		characterShowButton.onClick.AddListener(() => characterPopup.Show(PickupedData.MasterList));
		OnWarning += () => {
			characterShowButton.interactable = false;
		};

		// In character mode the extra call is appended to the callback that MakeList receives.
		if (param.CharacterId > 0) {
			callback += () => scrollList.ToPink();
		}
		MakeList(callback, ListPositionX);
	}

	public void UpdateData(IEnumerable<BaseEpisodeListData> data, int pickupId) {
		charaImage.gameObject.SetActive(false);
		ShowList();
		allDatas = data;
		updateToggles(pickupId);
	}

	public void UpdateVoiceDownloadButton() {
		bool isAnyNotDownloaded = voiceMasters.Any(v => !v.IsDownloaded());
		voiceDownloadButton.interactable = isAnyNotDownloaded;
	}

	#region BreadCrumbs
	public void CreateNextData(EpisodeLayer layer, int pickupId = 0, bool hasBreadCrumbs = true) {
		if (hasBreadCrumbs) {
			// The breadcrumb's action re-enters this layer with default pickup and a fresh
			// breadcrumb, and it passes the layer's ignore flag to Add.
			breadCrumbsManager.Add(layer.BreadCrumbsLabel, () => CreateNextData(layer), layer.ignoreBreadCrumbs);
		}
		if (layer.layers != null) {
			// Layers with sub-layers yield one EpisodeListData per child. Leaf layers yield a
			// playable row per episode id and drop rows whose release master is hidden, while a
			// row with no release master is kept. The query is not materialised, so each
			// enumeration builds fresh row objects.
			allDatas = layer.layers.Select(l => (BaseEpisodeListData)new EpisodeListData(l, this));
		} else {
			allDatas = layer.episodeIds.Select(id => {
				var master = ScenarioMaster.GetByPK(new []{id});
				return (BaseEpisodeListData)new PlayableEpisodeListData(master, this);
			}).Where(d => { 
				return d.ReleaseMaster == null || !d.ReleaseMaster.IsHidden;
			});
		}
		updateToggles(pickupId);
	}
	#endregion

	private void updateToggles(int pickupId = 0) {
		toggle.UpdateToggle(allDatas);
		// When a filter other than All is active, reselecting it re-applies that filter to the new
		// data and pickupId is not used. Otherwise every row is reloaded with the pickup.
		if (toggle.SelectedType != EpisodeToggle.Type.All) {
			toggle.Select(toggle.SelectedType);
		} else {
			Reload(allDatas.ToList(), pickupId: pickupId);
		}
	}

	public void UpdateLoadParameter() {
		var forCharacter = param.CharacterId > 0;
		if (forCharacter) {
			// Labels past the first two give the character name in character mode and the layer
			// path otherwise.
			var characterName = breadCrumbsManager.Labels.Skip(2).First();
			var character = MasterBase<CharacterMaster>.Load().First(m => m.CharacterName == characterName);
			EpisodeLoadParameter.LayerConfig layerConfig = null;
			// Pick position is recorded only while the list is visible; with the list hidden,
			// layerConfig stays null.
			if (listObj.gameObject.activeSelf) {
				var masterId = PickupedData.Master.ScenarioId;
				var backupPickupId = CurrentPickupId;
				layerConfig = new EpisodeLoadParameter.LayerConfig(masterId, 0, backupPickupId);
			}
			param = new EpisodeLoadParameter(character.CharacterId, param.EpisodeInfo, layerConfig);
		} else {
			var jsonData = param.JsonData;
			// Walks down the layer tree: each label selects the child whose breadcrumb label
			// matches, and that child becomes the tree searched for the next label. Example:
			// labels A,B,C,D give the index of C in the root, then the index of D inside C,
			// followed by the current pick id.
			var layerIndices = breadCrumbsManager.Labels.Skip(2).Select(label => {
				var index = jsonData.layers.FirstIndexOf(layer => layer.BreadCrumbsLabel == label);
				jsonData = jsonData.layers[index];
				return index;
			}).ToList();
			layerIndices.Add(CurrentPickupId);
			param.UpdateLayerIndices(layerIndices);
		}
		SceneManager.Instance.ChangeBackParameter(param);
	}

	#region ListManager
	public override void OnPickup(BaseEpisodeListData data) {
		base.OnPickup(data);
		// Each image is shown only when its path is non-empty, and its texture loads
		// asynchronously.
		screenShot.gameObject.SetActive(!string.IsNullOrEmpty(data.ScreenShotPath));
		charaImage.gameObject.SetActive(!string.IsNullOrEmpty(data.CharaImagePath));

		if (!string.IsNullOrEmpty(data.ScreenShotPath)) {
			ResourceManager.Instance.LoadTexture(data.ScreenShotPath, t => {
				screenShot.texture = t;
			});
		}
		if (!string.IsNullOrEmpty(data.CharaImagePath)) {
			ResourceManager.Instance.LoadTexture(data.CharaImagePath, t => {
				charaImage.texture = t;
			});
		}

		summaryButton.interactable = !string.IsNullOrEmpty(data.Summary);
		characterShowButton.interactable = data.MasterList.Any();
	}

	public override void OnDecide(BaseEpisodeListData data) {
		data.OnDecide();
	}
	#endregion

	#region Connection
	public bool IsDataAllOpen(params long[] episodeIds) {
		// An id counts as open here when it is either open or new.
		var userEpisodeIds = param.EpisodeInfo.openIds.Concat(param.EpisodeInfo.newIds).ToList();
		return episodeIds.All(id => userEpisodeIds.Contains(id));
	}
	public bool IsDataOpen(params long[] episodeIds) {
		return param.EpisodeInfo.openIds.Any(id => episodeIds.Contains(id));
	}
	public bool IsDataNew(params long[] episodeIds) {
		return param.EpisodeInfo.newIds.Any(id => episodeIds.Contains(id));
	}

	public void OnReleaseEpisode(long episodeId) {
		onReleaseEpisode();
		// Registers the released id as new, then refreshes the rows while keeping the current
		// pick.
		param.EpisodeInfo.AddNewEpisode(episodeId);
		updateToggles(CurrentPickupId);
	}
	public void OnReadNewEpisode(long episodeId) {
		if (onReadNewEpisode != null) {
			onReadNewEpisode();
		}
		param.EpisodeInfo.AddOpenEpisode(episodeId);
		updateToggles(CurrentPickupId);
	}

	public void OnShowPersonalEpisodeButtons(string fileName) {
		charaImage.gameObject.SetActive(true);
		ResourceManager.Instance.LoadTexture(fileName, t => {
			charaImage.texture = t;
		});
		toggle.Disable();
		screenShot.gameObject.SetActive(false);
		summaryButton.interactable = false;
		characterShowButton.interactable = false;
		HideList();
	}
	#endregion
}
