/*
 * A base response model that turns its round-end animation data and event point rewards into steps
 * on a TaskQueue. The steps run one after another: each step starts a UI object and passes
 * task.Next as that object's finish callback, so the queue waits until the animation ends or the
 * popup is closed. When either list is null, nothing is added, so the queue is never left waiting
 * on a step that has nothing to show.
 */
using Donuts.Datas;
using UnityEngine;

namespace NetworkModel
{
	public class JackBaseResponse : Donuts.Network.BaseResponse
	{
		[Donuts.Datas.JsonField] public JackRoundEndAnimation roundEndAnimation { get; private set; }
		[Donuts.Datas.JsonField] public EventPointReward[] eventPointRewardList { get; private set; }

		public void AddRoundEndAnimationTask(TaskQueue task, long teamId, Transform parent)
		{
			if (roundEndAnimation == null)
			{
				return;
			}
			task.Enqueue(() => {
				// The global:: prefix picks the top-level JackRoundEndAnimation UI type, not the
				// NetworkModel data class of the same name.
				global::JackRoundEndAnimation.CreateInstance(obj => {
					// Passing true keeps the object's world position when it is moved under
					// parent.
					obj.transform.SetParent(parent, true);
					// Passing task.Next as the callback means the queue moves on only after the
					// animation finishes.
					obj.Play(teamId, roundEndAnimation, task.Next);
				});
			});
		}

		public void AddEventPointRewardPopupTask(TaskQueue task)
		{
			if (eventPointRewardList == null)
			{
				return;
			}
			// Each reward gets its own queued popup. With two rewards, the second popup opens only
			// after the first one closes.
			eventPointRewardList.ForEach(data => {
				task.Enqueue(() => {
					BasePopUp<AchieveRewardPopup>.CreateInstance(popup => {
						popup.UpdateTitle(data.title);
						popup.UpdateAttention(data.description);
						popup.SetData(new RewardData(8, 0, data.num));
						// The handler is attached before Show, so closing the popup always moves
						// the queue on to the next step.
						popup.OnClose += task.Next;
						popup.Show();
					}, PopUpAlphaType.Light);
				});
			});
		}
	}

	public class EventPointReward
	{
		[Donuts.Datas.JsonField] public string title { get; private set; }
		[Donuts.Datas.JsonField] public string description { get; private set; }
		[Donuts.Datas.JsonField] public long num { get; private set; }
	}
}
