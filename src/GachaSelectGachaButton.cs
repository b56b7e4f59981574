/*
 * A conditional gacha button whose condition also requires the selected gacha to be before its end
 * time. gacha is looked up in selectedSession by the condition id. While the condition holds, the
 * button shows a countdown. When the countdown ends or the gacha has expired, the select manager's
 * gacha list is cleared, so the next warning-popup close fetches it again. When a condition is
 * achieved, menu nodes in the same group are either given a timer refresh (same release item) or
 * rebuilt (different item). If the condition fails because the gacha expired, an end popup deletes
 * the session and reloads the gacha scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Donuts;
using Donuts.Common;
using Donuts.Network;

public class GachaSelectGachaButton : ConditionalGachaButtonBase
{
	[SerializeField]
	private GachaLikeSceneBase manager;
	[SerializeField]
	private TabListMenu menu;
	[SerializeField]
	private Text balloonText;
	[SerializeField]
	private GameObject timerBase;
	[SerializeField]
	private Text timer;

	public override bool IsConditionAchieved 
	{
		get
		{
			// Remaining time of exactly zero counts as ended.
			return base.IsConditionAchieved && gacha.endTime - Utility.GetUnixTime() > 0L;
		}
	}

	protected override string selectManagerName 
	{
		get
		{
			return "Gacha/GachaSelectGacha";
		}
	}

	private NetworkModel.Gacha gacha
	{
		get
		{
			return selectedSession[gachaInfo.conditionId] as NetworkModel.Gacha;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Coroutines stop when the object is disabled, so the countdown is restarted each time the
		// button is enabled.
		if(IsConditionAchieved) updateTimer(gacha.endTime);
	}

	public override void Initialize(TaskQueue queue, NetworkModel.ConditionalGachaInfo gachaInfo)
	{
		base.Initialize(queue, gachaInfo);
		// The hoverer covers the button only while the condition is not achieved.
		hoverer.gameObject.SetActive(!IsConditionAchieved);
		balloonText.text = MessageManager.GetMessage(MessageID.ConditionalGachaSelectGachaBalloon);
	}

	protected override void initializeSelectManager(System.Action callback)
	{
		// The select manager is prepared but left inactive; onWarningPopupClose fills and shows it
		// later.
		selectManager.InitializeUI();
		selectManager.Deactivate();
		callback();
	}

	private void updateTimer(long endTime)
	{
		var time = endTime - Utility.GetUnixTime();
		var isSelected = time > 0;
		timerBase.SetActive(isSelected);
		if(!isSelected)
		{
			onTimerEnd();
			return;
		}
		
		// Stops any earlier countdown so only one coroutine writes the timer text.
		StopAllCoroutines();
		StartCoroutine(GameUtility.UpdateTimer(time, (t) =>
		{
			timer.text = GameUtility.UnixTimeToFormattedTime(t, "{0:D2}:{1:D2}:{2:D2}");
		}, onTimerEnd));
	}

	private void onTimerEnd()
	{
		(selectManager as GachaSelectGachaManager).DeleteGachaList();
	}

	protected override void onConditionAchieved(object obj)
	{
		// A gacha that has already ended skips the base handling and the menu walk, and only
		// clears the cached list.
		if((obj as NetworkModel.Gacha).endTime - Utility.GetUnixTime() < 0L)
		{
			onTimerEnd();
			return;
		}
		base.onConditionAchieved(obj);
		menu.ForEach(updateNode);
	}

	private void updateNode(TabListMenuNode node)
	{

		var gachaData = node.Data as NetworkModel.Gacha;
		var sameGroup = gacha.conditionalGachaInfo.IsSame(gachaData.conditionalGachaInfo);
		var sameId = gacha.releaseItemId == gachaData.releaseItemId;
		// Nodes from other condition groups are left untouched.
		if(!sameGroup) return;
		if(sameId)
		{			
			updateTimer(gacha.endTime);
		}
		else
		{
			// Destroys every child under this button's parent, including this button, and the
			// select manager. The node is then rebuilt with the new gacha, and it is activated
			// after its queue only if the scene has finished loading.
			transform.parent.GetChildren().ForEach(Destroy);
			Destroy(selectManager.gameObject);
			var queue = new TaskQueue();
			(node as GachaMenuNode).UpdateData(gacha, queue);
			if(manager.DidFinishLoad) queue.Enqueue(() => manager.Activate(node));
			queue.Start();
		}
	}

	public override void OnConditionUnachieved()
	{
		// The end popup is shown only when a session exists and its gacha is at or past its end
		// time; other cases fall back to the base handling.
		if(selectedSession != null && gacha != null && gacha.endTime - Utility.GetUnixTime() <= 0L)
		{
			BasePopUp<LegoPopup>.CreateInstance((popup) =>
			{
				var gachaName = gacha.gachaDetails.First().gachaName;
				popup.UpdateTitle(MessageID.ButtonLabelConfirm);
				popup.AddText(MessageManager.GetMessage(MessageID.GachaEnd, gachaName));
				popup.AddButton("OK", null, SE.ButtonTap);
				popup.OnClose += () => 
				{
					deleteSession();
					SceneManager.Instance.LoadScene(Scene.Gacha);
				};
				popup.Show();
			});
		}
		else
		{
			base.OnConditionUnachieved();
		}
	}

	protected override void onWarningPopupClose()
	{
		// A cached list means the carousel is already built and only needs showing. A null list,
		// set by onTimerEnd, forces a fresh fetch.
		if((selectManager as GachaSelectGachaManager).GachaList != null)
		{
			selectManager.Activate();
			return;
		}
		var request = ApiClient.Instance.MakeRequest<NetworkModel.ResGachaCharaLimited>();
		request.OnSuccess += (res) =>
		{
			// Without an achieved condition there is no session gacha, so the first gacha in the
			// response is preselected.
			var selectedGacha = !IsConditionAchieved ? res.gachaList[0] : gacha;
			(selectManager as GachaSelectGachaManager).Initialize(res.gachaList, selectedGacha);
		};
		StartCoroutine(request.Connect());
	}

	public override void OnExecuteGacha(NetworkModel.ResGachaResult res)
	{
		base.OnExecuteGacha(res);
		// Calls the base handler directly, bypassing this class's expiry check and menu walk.
		if(res.gacha != null) base.onConditionAchieved(res.gacha);
	}
}
