/*
 * Builds the lesson screen's shared status bar and its three command buttons through a TaskQueue,
 * so each is set up only when its creation callback runs. The Bar and button properties stay null
 * until the queue has run those callbacks. OnLessonStart has to be assigned before SetButton is
 * called, because the start button takes the delegate's value at that moment.
 */
using UnityEngine;
using System;

public class CommonLessonManager : MonoBehaviour {

	public StatusBar Bar { get; private set; }
	public CommandButton SelectIdolButton { get; private set; }
	public CommandButton SelectPartnerButton { get; private set; }
	public CommandButton LessonStartButton { get; private set; }
	public Action OnLessonStart;

	[SerializeField]
	private LessonPanelBase idolPanel;
	[SerializeField]
	private LessonPanelBase partnerPanel;
	[SerializeField]
	private ButtonGroupManager buttonGroupManager;

	public void SetGroupLessonStatusBar(TaskQueue queue, int cost) {
		setStatusBar(queue, StatusItem.Type.TotalLessonG, cost);
	}

	public void SetSpecialLessonStatusBar(TaskQueue queue, int cost) {
		setStatusBar(queue, StatusItem.Type.LessonG, cost);
	}

	/// <summary>
	/// The card count and capacity are read when this is called, but money is read later, when the
	/// bar's callback runs. The cost item passes 0 as its second value.
	/// </summary>
	private void setStatusBar(TaskQueue queue, StatusItem.Type costType, int cost) {
		int userCardNum = Player.Instance.UserCardList.Length;
		int maxCardNum = (int)Player.Instance.UserStatus.maxCardNum;
		StatusBar.CreateInstance(queue, (s) => {
			Bar = s;
			Bar.transform.SetParent(transform, false);
			Bar.AddItem(StatusItem.Type.Members, userCardNum, maxCardNum);
			Bar.AddItem(costType, cost, 0L);
			Bar.AddItem(StatusItem.Type.PossesedG, Player.Instance.UserStatus.money, 0L);
		});
	}

	public void SetButton(TaskQueue queue) {
		buttonGroupManager.AddButtonGroup(queue, (button) => {
			SelectIdolButton = button;
			SelectIdolButton.ChangeType(Title.GroupLesson, MessageID.ButtonLabelLessonIdolSelect);
			// Tapping plays the button animation first; the panel's TapAction runs only after that
			// animation ends.
			SelectIdolButton.AfterAnimation += idolPanel.TapAction;
			SelectIdolButton.ButtonTapped += SelectIdolButton.PlayAnimation;
		}, (button) => {
			SelectPartnerButton = button;
			SelectPartnerButton.ChangeType(Title.GroupLesson, MessageID.ButtonLabelLessonPartnerSelect);
			SelectPartnerButton.AfterAnimation += partnerPanel.TapAction;
			SelectPartnerButton.ButtonTapped += SelectPartnerButton.PlayAnimation;
		}, (button) => {
			LessonStartButton = button;
			LessonStartButton.ChangeType(Title.GroupLesson, MessageID.ButtonLabelLessonStart);
			// += adds the delegate value OnLessonStart holds right now, so handlers added to
			// OnLessonStart after this line are not called by this button.
			LessonStartButton.ButtonTapped += OnLessonStart;
		});
	}
}
