/*
 * Holds one reward entry for the reward list, building a RewardData from type, id and count and
 * recording whether the entry is flagged for automatic sale. The manager only binds this data to
 * the reward scroll list.
 */
using UnityEngine;

/// <summary>
/// 報酬アイテム一覧を生成するデータ
/// </summary>
public class RewardItemListData : IListData
{
	public RewardItemListData(long rewardType, long rewardId, long rewardCount, bool isAutoSell = false)
	{
		this.IsSelected = false;
		this.IsPickuped = false;
		this.IsAutoSell = isAutoSell;
		this.RewardData = new RewardData(rewardType, rewardId, rewardCount);
	}

	public bool IsSelected
	{
		get;
		set;
	}

	public bool IsPickuped
	{
		get;
		set;
	}

	/// <summary>
	/// 自動売却対象か否か
	/// </summary>
	public bool IsAutoSell
	{
		get;
		private set;
	}

	/// <summary>
	/// 報酬データ
	/// </summary>
	public RewardData RewardData
	{
		get;
		private set;
	}
}

public class RewardItemListManager : ListManagerBase<RewardItemListData, RewardItemScrollList>
{

}
