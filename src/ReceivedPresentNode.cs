/*
 * Shows one received reward as an icon and a "name ×count" caption; unlike the shop nodes it sets
 * DataId itself instead of calling base.ChangeData.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReceivedPresentNode : ListNodeBase<RewardItemListData, ReceivedPresentListManager, ReceivedPresentScrollList> {
	[SerializeField]
	private RewardIcon iconData;

	[SerializeField]
	private Text itemDescription;

	public override void ChangeData(int dataId, IListData iData) {
		DataId = dataId;
		Data = (RewardItemListData)iData;
		IsSelectable = true;

		iconData.SetData(Data.RewardData);
		itemDescription.text = Data.RewardData.Name;
		itemDescription.text += " ×" + Data.RewardData.Num;
	}
}
