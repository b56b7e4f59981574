/*
 * Wraps one battle history record as list data, working out in the constructor whether it was a
 * win and what remark text to show. BattleLogListManager only binds this data type to the battle
 * log scroll list through the generic base.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バトル履歴一覧を生成するデータ
/// </summary>
public class BattleLogListData : IListData
{
	/// <summary>
	/// 戦士/防衛
	/// </summary>
	private enum Type
	{
		Attacker = 1,
		Defender = 2,
	}

	public BattleLogListData(NetworkModel.HistoryForBattleHistory history)
	{
		this.IsSelected = true;
		this.History = history;
		// A winOrLose equal to the Attacker value (1) counts as a win, and any other value counts
		// as a loss.
		this.DidWin = this.History.winOrLose == (long)Type.Attacker;
		this.setRemarks();
	}

	public bool IsSelected
	{
		get; set;
	}

	public bool IsPickuped
	{
		get; set;
	}

	public NetworkModel.HistoryForBattleHistory History
	{
		get;
		private set;
	}

	public bool DidWin
	{
		get;
		private set;
	}

	public string Remarks
	{
		get;
		private set;
	}

	/// <summary>
	/// Remarks stays null when no branch sets it. Using += on null concatenates as an empty string,
	/// so a win with no item but with money gives just the money text.
	/// </summary>
	private void setRemarks()
	{
		var col = CollectionItemMaster.GetByPK(this.History.collectionItemId);
		var money = this.History.money;

		if (this.DidWin)
		{
			if (col != null && this.History.trapFlg == false)
			{
				var name = col.CollectionItemName;
				this.Remarks = name +" GET!" + "\n";
			}

			if (money > 0)
			{
				this.Remarks += money + "G GET!";
			}
		}
		else if (this.History.battleType == 2)
		{
			if (col == null) return;

			var name = col.CollectionItemName;
			this.Remarks = name + "\n";
			if (this.History.trapFlg) {
				this.Remarks += MessageManager.GetMessage(MessageID.BattleLogCollectGuard);
			} else {
				this.Remarks += MessageManager.GetMessage(MessageID.BattleLogItemStolen);
			}
		}
	}
}

public class BattleLogListManager : ListManagerBase<BattleLogListData, BattleLogScrollList>
{

}
