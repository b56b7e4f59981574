/*
 * Wraps a non-leaf episode layer as a list row. Its open, new, voice and scenario state is
 * aggregated over every episode id found recursively beneath the layer, and deciding the row makes
 * the manager descend into that layer.
 */
using System.Linq;
using System.Collections.Generic;
using NetworkModel;
using System;

public class EpisodeListData : BaseEpisodeListData {
	private EpisodeLayer layer;

	public EpisodeListData(EpisodeLayer layer, EpisodeListManager listManager) {
		this.layer = layer;
		this.listManager = listManager;
		this.Title = layer.title;
		SubTitle = layer.subTitle;
		Summary = layer.summary;
		ScreenShotPath = layer.screenShotPath;
		CharaImagePath = layer.charaImagePath;
	}

	public override bool IsAllOpen {
		get {
			var ids = layer.GetEpisodeIdsRecursively();
			// True only when every descendant id is in either the open set or the new set.
			return listManager.IsDataAllOpen(ids.ToArray());
		}
	}

	public override bool HasNew {
		get {
			var ids = layer.GetEpisodeIdsRecursively();
			return listManager.IsDataNew(ids.ToArray());
		}
	}

	protected override IEnumerable<VoiceDownloadMaster> getVoiceMasterList() {
		return layer.GetVoiceMastersRecursively();
	}

	protected override IEnumerable<ScenarioMaster> getMasterList() {
		var ids = layer.GetEpisodeIdsRecursively();
		return MasterBase<ScenarioMaster>.Load().Where(m => ids.Contains(m.ScenarioId));
	}

	public override void OnDecide() {
		listManager.CreateNextData(layer);
	}
}
