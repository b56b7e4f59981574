/*
 * Popup for the rule viewer that owns the TaskQueue shared with PrivateLessonRule. SetData must
 * run before Show so the image loads are queued ahead of the show step; Show appends base.Show and
 * starts the queue.
 */
using Donuts;
using Donuts.Common;
using Donuts.Network;
using Belrerel;
using Belrerel.ClassExtensions;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

public class PrivateLessonRulePopup : BasePopUp<PrivateLessonRulePopup>
{
	private TaskQueue task = new TaskQueue();

	public void SetData(long trainingId, long ruleNum, bool isForceNext = false)
	{
		var rule = this.GetComponentInChildren<PrivateLessonRule>();
		rule.SetData(trainingId, ruleNum, isForceNext, task, this);
	}

	public override void Show()
	{
		this.task.Enqueue(() =>
		{
			base.Show();
			task.Next();
		});
		this.task.Start();
	}

}
