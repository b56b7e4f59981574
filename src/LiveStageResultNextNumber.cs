/*
 * Event part for NextNumber results: fills the event point labels and the before/after displays
 * for live points and synchro, and calls onFinish once lastTween finishes showing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LiveStageResultNextNumber : LiveStageResultEventBase
{
	[SerializeField]
	private GameObject livePointGetRateBase;

	[SerializeField]
	private GameObject eventPointGetRateBase;

	[SerializeField]
	private Text livePointName;

	[SerializeField]
	private Text livePointGetRate;

	[SerializeField]
	private Text eventPointGetRate;

	[SerializeField]
	private LiveStageResultBeforeAfter livePoint;

	[SerializeField]
	private LiveStageResultBeforeAfter synchro;

	public override void Initialize(LiveStageResultManager.Data data, Action onFinish)
	{
		NetworkModel.EventPointInfo info = data.Result.eventPointInfo;
		NetworkModel.UserEventStatusForNextNumberLiveResult info2 = data.Result.userEventStatus;
		// Text is appended, so the label's existing text stays as a prefix.
		this.livePointName.text += info.eventItemName;
		// Each rate panel is shown only when its rate exceeds 1; the whole-number rate prints with
		// one decimal, e.g. 2 as 2.0.
		this.livePointGetRateBase.SetActive(info2.livePointGetRate > 1L);
		this.livePointGetRate.text += info2.livePointGetRate.ToString("F1");
		this.eventPointGetRateBase.SetActive(info2.eventPointGetRate > 1L);
		this.eventPointGetRate.text += info2.eventPointGetRate.ToString("F1");
		this.livePoint.SetData(info.getUserEventItem, info.userEventItem, false);
		this.synchro.SetData(info2.getSynchroGauge, info2.synchroGaugeRate, data.Result.isMaxMode);
		base.initializeEvent(data.Task, info);
		this.lastTween.OnShowFinish.AddListener(delegate
		{
			onFinish();
		});
	}
}
