/*
 * Sets the title, calls setCloseButton(false) and requests the dormitory list. On success each
 * entry is wrapped in DormitoryListData and passed to DormitoryListManager along with Show, which
 * leaves it to the manager when the popup appears.
 */
using System.Linq;
using Donuts.Network;
using NetworkModel;

public class DormitoryListPopup : FlatPopup<DormitoryListPopup>
{
	#region Protected methods

	protected override void initialize()
	{
		UpdateTitle(MessageID.ButtonLabelDormitory);
		setCloseButton(false);
		var request = Donuts.Common.SingletonBase<ApiClient>.Instance.MakeRequest<ResDormitoryList>();
		request.OnSuccess += res =>
		{
			var infos = res.dormitoryInfoList.Select(d => new DormitoryListData(d)).ToList();
			main.GetComponentInChildren<DormitoryListManager>().MakeList(infos, Show);
		};
		StartCoroutine(request.Connect());
	}

	#endregion
}
