/*
 * Runs the mission scene. On start it requests the mission data, builds one sorted list per
 * mission tab and finds the tab holding the picked-up mission. It then queues the list build and
 * the tab notification checks on initTask before startTask runs them. Switching tabs shows that
 * tab's list and refreshes the bulk-receive button. GetMissionReward claims rewards for a list of
 * user mission ids, and the bulk button feeds it every achieved id. On a successful receive the
 * list data and the button state are refreshed.
 */
using Donuts;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MissionManager : TabListSceneBase
{
	[SerializeField]
	private MissionListManager missionListManager;

	[SerializeField]
	private Button collectivelyReceiveButton;

	private void Start()
	{
		// This is null when the scene was loaded without a MissionLoadParameter, which makes the
		// pickup id 0.
		MissionLoadParameter parameter = SingletonMonoBehaviour<SceneManager>.Instance.LoadParameter as MissionLoadParameter;
		this.collectivelyReceiveButton.onClick.AddListener(this.collectivelyReceive);
		ButtonExtension.AddTapSE(this.collectivelyReceiveButton);
		Request<ResMissionMain> request = this.makeSceneRequest<ResMissionMain>();
		request.OnSuccess += delegate(ResMissionMain res)
		{
			Mission[] missionList = res.missionList;
			int pickupMissionId = (parameter != null) ? parameter.MissionId : 0;
			List<List<MissionListData>> list = missionList.Select(delegate(Mission item)
			{
				// Sorting on bools puts false first. So the picked-up mission comes first, then
				// missions whose reward is still unreceived, and among equals achieved missions
				// come before unachieved ones. For example, with pickup id 5, mission 5 leads,
				// then achieved-unreceived, then unachieved-unreceived, then received.
				IEnumerable<MissionListData> source = item.userMissionList.Select((UserMission mission) => new MissionListData(mission)).OrderBy((MissionListData m) => m.Mission.missionId != pickupMissionId).ThenBy((MissionListData m) => m.Mission.rewardReceived)
					.ThenByDescending((MissionListData m) => m.Mission.achieved);
				return source.ToList();
			}).ToList();
			// Index of the tab containing the picked-up mission. When no tab has it, the result is
			// -1 and the first tab is used.
			int num = list.FirstIndexOf((List<MissionListData> m) => m.Any((MissionListData mission) => mission.Mission.missionId == pickupMissionId));
			num = ((num != -1) ? num : 0);
			this.missionListManager.SetUp(list);
			this.initTask.Enqueue(delegate
			{
				// MakeList is given initTask.Next, so the queue only moves on once the list has
				// been built.
				this.missionListManager.MakeList(this.initTask.Next);
			});
			this.initialize(missionList, num);
			this.initTask.Enqueue(delegate
			{
				this.menu.ForEach(delegate(TabListMenuNode m)
				{
					this.missionListManager.CheckNotify(m);
				});
				this.initTask.Next();
			});
			this.startTask();
		};
		StartCoroutine(request.Connect());
	}

	public override void Activate(TabListMenuNode node)
	{
		base.Activate(node);
		this.missionListManager.Switch(node.Index);
		this.UpdateCollectivelyReceiveButtonState();
	}

	private void UpdateCollectivelyReceiveButtonState()
	{
		// The button is interactable only while at least one mission is achieved but not yet
		// received. The same flag sets the selected tab's notify mark.
		bool flag = this.missionListManager.GetAllData().Any((MissionListData x) => x.Mission.achieved && !x.Mission.rewardReceived);
		this.collectivelyReceiveButton.interactable = flag;
		this.menu.SelectedNode.UpdateNotify(flag);
	}

	public void GetMissionReward(List<long> ids)
	{
		// Sends all ids in one request under the "userMissionId" list parameter.
		Request<ResMissionResult> request = SingletonBase<ApiClient>.Instance.MakeRequest<ResMissionResult>(new ListParam<long>("userMissionId", ids));
		request.OnSuccess += delegate(ResMissionResult res)
		{
			SimplePopup.OkMessageWindow(res.message, delegate
			{
				// The server's forced popup appears only after the message window's OK is pressed,
				// and only when rewards were received.
				if (res.receiveFlag && res.forcePopup != null)
				{
					res.forcePopup.ShowPopup();
				}
			});
			// Local list data and the button are updated only when the server reports a receive.
			if (res.receiveFlag)
			{
				this.missionListManager.UpdateListDatas(ids);
				this.UpdateCollectivelyReceiveButtonState();
			}
		};
		StartCoroutine(request.Connect());
	}

	private void collectivelyReceive()
	{
		// The filter only checks achieved, so the ids of already-received achieved missions from
		// every tab are sent as well.
		List<long> ids = (from m in this.missionListManager.GetAllData().Where((MissionListData m) => m.Mission.achieved)
			select m.Mission.userMissionId).ToList();
		this.GetMissionReward(ids);
	}
}
