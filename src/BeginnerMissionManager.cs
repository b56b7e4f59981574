/*
 * Shows the current beginner mission as a speech balloon on the my page and opens a mission popup
 * from a button. Initialize does nothing unless a mission is given. Otherwise it fills the balloon
 * through setNextMission and wires the animation callbacks: the large balloon's trigger event
 * brings back the small balloon, and either animation's finish hides the large balloon. It also
 * queues a delayed first opening. The popup receives setNextMission as a callback, so it can
 * replace currentMission or hide the whole component by passing null.
 */
using Donuts.Common;
using NetworkModel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BeginnerMissionManager : MonoBehaviour
{
	private enum AnimationTrigger
	{
		OpenBalloon
	}

	private const float BalloonWaitTime = 1f;

	[SerializeField]
	private Button beginnerMissionButton;

	[SerializeField]
	private Button balloonSmall;

	[SerializeField]
	private Image balloon;

	[SerializeField]
	private Image clearConny;

	[SerializeField]
	private Image clearLabel;

	[SerializeField]
	private Text balloonText;

	[SerializeField]
	private Animator balloonAnimator;

	[SerializeField]
	private AnimationCallback balloonAnimationCallback;

	[SerializeField]
	private Animator balloonSmallAnimator;

	[SerializeField]
	private AnimationCallback balloonSmallAnimationCallback;

	[SerializeField]
	private MyPageStatus mypageStatus;

	/// <summary>
	/// Mission shown in the balloon and handed to the popup; replaced by each non-null
	/// setNextMission call.
	/// </summary>
	private BeginnerMission currentMission;

	public void Initialize(BeginnerMission beginnerMission, EventInfoForMyPage eventInfo, TaskQueue task)
	{
		if (beginnerMission != null)
		{
			base.gameObject.SetActive(value: true);
			this.setNextMission(beginnerMission);
			this.balloonAnimationCallback.OnTrigger += this.showBalloonSmall;
			this.balloonAnimationCallback.OnFinish += delegate
			{
				this.balloon.gameObject.SetActive(value: false);
			};
			this.balloonSmallAnimationCallback.OnFinish += delegate
			{
				this.balloon.gameObject.SetActive(value: false);
			};
			// The queued step only starts a one-second wait before showBalloon and calls task.Next
			// at once, so later queued steps do not wait for the balloon.
			task.Enqueue(delegate
			{
				this.StartCoroutine(GameUtility.WaitSeconds(showBalloon, 1f));
				task.Next();
			});
			ButtonExtension.AddTapSE(this.balloonSmall);
			this.balloonSmall.onClick.AddListener(showBalloon);
			this.beginnerMissionButton.gameObject.SetActive(value: true);
			ButtonExtension.AddTapSE(this.beginnerMissionButton);
			this.beginnerMissionButton.onClick.AddListener(delegate
			{
				BasePopUp<BeginnerMissionPopup>.CreateInstance(delegate(BeginnerMissionPopup popup)
				{
					BeginnerMissionPopupManager componentInChildren = popup.GetComponentInChildren<BeginnerMissionPopupManager>();
					componentInChildren.Initialize(currentMission, eventInfo, setNextMission, delegate
					{
						popup.Hide();
					}, delegate
					{
						mypageStatus.SetPlayerLevel();
					});
					popup.Show();
				}, PopUpAlphaType.Light);
			});
		}
	}

	private void setNextMission(BeginnerMission nextMission)
	{
		// A null mission hides the whole component instead of updating the balloon.
		if (nextMission == null)
		{
			base.gameObject.SetActive(value: false);
			return;
		}
		currentMission = nextMission;
		MissionBeginnerMaster byPK = MissionBeginnerMaster.GetByPK(currentMission.missionId);
		// The mission counts as cleared once achievementNum reaches the master TargetNum. For
		// example, 3 of 3 shows the reward-receive message and both clear images, while 2 of 3
		// shows the mission description.
		bool flag = (float)currentMission.achievementNum >= byPK.TargetNum;
		balloonText.text = ((!flag) ? byPK.Description : MessageManager.GetMessage(MessageID.RewardReceive));
		clearConny.gameObject.SetActive(flag);
		clearLabel.gameObject.SetActive(flag);
	}

	/// <summary>
	/// Swaps the small balloon for the large one and plays its open animation, whose trigger event
	/// then calls showBalloonSmall.
	/// </summary>
	private void showBalloon()
	{
		balloonSmall.gameObject.SetActive(value: false);
		balloon.gameObject.SetActive(value: true);
		balloonAnimator.SetTrigger(AnimationTrigger.OpenBalloon.ToString());
	}

	private void showBalloonSmall()
	{
		balloonSmall.gameObject.SetActive(value: true);
		balloonSmallAnimator.SetTrigger(AnimationTrigger.OpenBalloon.ToString());
	}
}
