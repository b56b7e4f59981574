/*
 * Fills the player-record section of the player info panel from the response's userRecord.
 * Initialize does all the work in one pass. It formats a music count into the existing text
 * template and fills three score, combo and clear rows. It also writes the scout and legend
 * counts, then shows the owned card count against the number of card master rows whose DeleteFlg
 * is 0.
 */
using System.Linq;
using Donuts.Common;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プレイヤー記録部品.
/// </summary>
public class PlayerRecordNode : AbstractPlayerInfoNode
{
	[SerializeField] private Text maxMusicCountText;
	[SerializeField] private LiveStageRecord[] liveStageRecords;
	[SerializeField] private Text scoutClearCountText;
	[SerializeField] private Text maxScoutCountText;
	[SerializeField] private Text legendClearCountText;
	[SerializeField] private Text maxLegendCountText;
	[SerializeField] private Text userCardCountText;
	[SerializeField] private Text maxCardCountText;

	[System.Serializable]
	public class LiveStageRecord
	{
		public Text ScoreText;
		public Text ComboText;
		public Text ClearText;
	}

	/// <summary>
	/// ノード初期化.
	/// </summary>
	public override void Initialize(ResPlayerInfo res, TaskQueue initTask, PlayerInfoPanel panel)
	{
		this.panel = panel;
		UserRecord userRecord = res.userRecord;
		// The text already on the component is the format string, so it must hold a {0}
		// placeholder. The call overwrites that template, so running Initialize again would format
		// an already filled string.
		maxMusicCountText.text = string.Format(maxMusicCountText.text, userRecord.maxMusicCount);
		// Exactly three difficulties are read. Both liveStageRecords and liveStageDifficulties
		// need at least three entries, or the indexing throws.
		for (int i = 0; i < 3; ++i)
		{
			liveStageRecords[i].ScoreText.text = userRecord.liveStageDifficulties[i].score.ToString();
			liveStageRecords[i].ComboText.text = userRecord.liveStageDifficulties[i].combo.ToString();
			liveStageRecords[i].ClearText.text = userRecord.liveStageDifficulties[i].clear.ToString();
		}
		scoutClearCountText.text = userRecord.scoutClearCount.ToString();
		maxScoutCountText.text = userRecord.maxScoutCount.ToString();
		legendClearCountText.text = userRecord.legendClearCount.ToString();
		maxLegendCountText.text = userRecord.maxLegendCount.ToString();
		userCardCountText.text = userRecord.userLibraryCount.ToString();
		// Counts only CardMaster rows with DeleteFlg 0. For example, 120 rows with 5 of them
		// flagged displays "115".
		maxCardCountText.text = MasterBase<CardMaster>.Load().Count(c => c.DeleteFlg == 0).ToString();
	}
}
