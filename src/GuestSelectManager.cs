/*
 * Runs the guest selection screen. It reads the chart from the session and picks the response type
 * from the chart category. It then asks for that chart's guests, builds the list and shows the
 * tutorial arrow and any panic tune reward ticker. Picking a guest stores it in the session and
 * loads unit select while the other entries fade out.
 */
using Donuts.Common;
using Donuts.Datas;
using Donuts.Network;
using System.Linq;
using UnityEngine;

public partial class GuestSelectManager : LiveStageSceneBase {
	[SerializeField] MessageBar messageBar;
	[SerializeField] GuestListManager listManager;
	[SerializeField] NewReturner returner;
	/// <summary>
	/// JSON parsed as the response when the server returns no guests.
	/// </summary>
	[SerializeField] string dummyData;

	NetworkModel.Chart chart;
	readonly Vector2 TutorialArrowPosition = new Vector2(332f, 160f);
	protected override BgmID bgm { get { return BgmID.None; } }

	void Start() {
		chart = SingletonBase<Player>.Instance.GetSession<NetworkModel.Chart>(SessionKey.LiveStageChart, null, false);
		switch (chart.Category) {
		case ChartCategory.MultiPanic: initialize<NetworkModel.ResMultiPanicLiveGuest>(); break;
		case ChartCategory.CardLimited: initialize<NetworkModel.ResCardLimitedLiveGuest>(); break;
		default: initialize<NetworkModel.ResLiveStageGuest>(); break;
		}
	}

	public void OnDecide(GuestListNode guest) {
		// Stored under LiveStageGuest, the key LiveStagePlayStatus reads when a play starts.
		SingletonBase<Player>.Instance.SetSession(SessionKey.LiveStageGuest, guest.Data.Data);
		// Every node except the chosen one fades out.
		loadSceneWithFadeOut(Scene.LiveStageUnitSelect, listManager.Nodes.Where(n => n != guest));
	}

	/// <summary>
	/// Asks T's API (live, multi-panic or card-limited guests) for the guests of the chosen chart,
	/// then builds the screen from the answer.
	/// </summary>
	void initialize<T>() where T : NetworkModel.ResLiveStageGuest {
		showTitle(chart);
		var request = makeSceneRequest<T>(new StringParam<long>("chartId", chart.chartId));
		request.OnSuccess += res => initialize(res);
		StartCoroutine(request.Connect());
	}

	/// <summary>
	/// Called from the request's success handler; T is inferred from res.
	/// </summary>
	void initialize<T>(T res) where T : NetworkModel.ResLiveStageGuest {
		chart.PlayBGM();
		messageBar.UpdateText(res.message, 0);
		initTask.Enqueue(() => {
			// With an empty guest list the list is built from dummyData instead.
			if (res.guestList.Length == 0) {
				res = Json.Parse<T>(dummyData);
			}
			// initTask.Next is passed as the completion, so the queue moves on only after the list
			// is made.
			listManager.MakeList(res.guestList.Select(g => new GuestListData(chart.Type, g)).ToList(), initTask.Next);
		});
		startTask(() => {
			// チュートリアルの矢印を表示させる
			if (SingletonBase<TutorialManager>.Instance.InTutorial) {
				SingletonBase<TutorialManager>.Instance.PlayADV(TutorialKind.LiveGuestSelect, () => {
					SingletonMonoBehaviour<TutorialPointerManager>.Instance.Show(TutorialArrowPosition);
				});
			}

			var panicTune = SingletonBase<Player>.Instance.GetSession<NetworkModel.PanicTune>(SessionKey.LiveStagePanicTune, null, false);
			// The ticker appears only when the session holds a panic tune that has a reward item.
			if (panicTune != null && panicTune.rewardItem != null) {
				var rw = new RewardData(panicTune.rewardItem);
				// The message is filled with the tune's name and the reward's name.
				var msg = MessageManager.GetMessage(MessageID.NextNumberPanicTuneBonus, new object[] { panicTune.name, rw.Name });
				SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(rw.IconFileName, (t) => {
					var msgCnfg = new MessageBar.Config(MessageBar.Mode.Loop, MessageBar.Speed.Normal, false);
					Ticker.ShowMessage(msg, t, msgCnfg);
				}, 1f);
			}
		});
	}
}
