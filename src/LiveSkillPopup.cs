/*
 * Opens a popup of leader skills, but does nothing while the tutorial runs. SetData turns on one
 * of two title objects and fills the skill items that are already present.
 */
using Donuts;

public class LiveSkillPopup : BasePopUp<LiveSkillPopup>
{
	public static void CreateInstance(long[] leaders, ChartType chartType, bool isMe = false)
	{
		if (TutorialManager.Instance.InTutorial)
		{
			return;
		}

		BasePopUp<LiveSkillPopup>.CreateInstance(delegate(LiveSkillPopup popup)
		{
			popup.SetData(leaders, chartType, isMe);
			popup.Show();
		});
	}

	public void SetData(long[] leaders, ChartType chartType, bool isMe)
	{
		main.transform.Find(isMe ? "MeTitle" : "GuestTitle").gameObject.SetActive(true);

		var items = main.GetComponentsInChildren<LiveSkillPopupItem>();
		for (var i = 0; i < items.Length; i++)
		{
			// Items pair with leaders by position: item i shows leaders[i], so leaders needs at
			// least as many entries as there are items.
			items[i].SetData(leaders[i], chartType);
		}

		setLiveStageCloseButton();
	}
}
