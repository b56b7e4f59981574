/*
 * Carries a gacha draw response into the result scene. Once the cards have played, it shows the
 * follow-up popups in a fixed order through one TaskQueue, and each popup's close advances to the
 * next. Normal draws can show a share prompt for the best card, bonus box popups or plain item
 * popups, and a point-gain popup. Event box draws instead show a reset-target card and a summed
 * reward list. A server message comes last.
 */
using System.Collections.Generic;
using System.Linq;
using Donuts.Common;
using UnityEngine;

public class GachaResultLoadParameter : GachaLoadParameter
{
	private NetworkModel.BonusItem[] getItemList;

	private NetworkModel.BonusBoxInfo[] bonusBoxInfo;

	/// <summary>
	/// Point total before the draw, compared with the current status to detect a gain.
	/// </summary>
	private int oldSeventhPoint;

	private string popupMessage;

	public GachaResultLoadParameter(int index, NetworkModel.ResGachaResult res, string sceneTitle, Dictionary<string, long> resourceNum, int oldPoint, GachaExecType execType)
		: base(index)
	{
		Res = res;
		SceneTitle = sceneTitle;
		GetCards = res.getCardList;
		ResourceNum = resourceNum;
		ExecType = execType;
		popupMessage = res.popupMessage;
		getItemList = res.getItemList;
		bonusBoxInfo = res.bonusBoxInfo;
		oldSeventhPoint = oldPoint;
	}

	public NetworkModel.ResGachaResult Res
	{
		get;
		private set;
	}

	public string SceneTitle
	{
		get;
		private set;
	}

	public NetworkModel.GetCard[] GetCards
	{
		get;
		private set;
	}

	public Dictionary<string, long> ResourceNum
	{
		get;
		private set;
	}

	public GachaExecType ExecType
	{
		get;
		private set;
	}

	private bool isEventBox => ExecType == GachaExecType.EventBox;

	public void ShowPopup()
	{
		TaskQueue popupTask = new TaskQueue();
		if (GetCards.Length > 0 && !isEventBox)
		{
			// Sorting by rarity order, descending, makes the first element the rarest card drawn.
			// Only cards above Silver offer the share prompt.
			CardMaster card = GetCards.OrderByDescending((NetworkModel.GetCard d) => d.Master.Rarity.GetOrder()).First().Master;
			if (card.Rarity > Rarity.Silver)
			{
				popupTask.Enqueue(delegate
				{
					SNSManager.GetCardTwitterShare(card, popupTask.Next);
				});
			}
		}
		if (!isEventBox)
		{
			showBoxGachaPopup(popupTask);
			showGetItemPopup(popupTask);
			showSeventhPointPopup(popupTask);
		}
		else
		{
			showEventBoxGachaPopup(popupTask);
		}
		if (!string.IsNullOrEmpty(popupMessage))
		{
			popupTask.Enqueue(delegate
			{
				SimplePopup.OkMessageWindow(popupMessage, popupTask.Next);
			});
		}
		popupTask.Start();
	}

	private void showBoxGachaPopup(TaskQueue popupTask)
	{
		if (bonusBoxInfo == null)
		{
			return;
		}
		NetworkModel.BonusBoxInfo[] array = bonusBoxInfo;
		foreach (NetworkModel.BonusBoxInfo bi in array)
		{
			popupTask.Enqueue(delegate
			{
				BasePopUp<GachaBonusItemBoxPopup>.CreateInstance(delegate(GachaBonusItemBoxPopup popup)
				{
					GachaBonusItemBox componentInChildren = ((Component)popup).GetComponentInChildren<GachaBonusItemBox>();
					componentInChildren.SetData(bi, getItemList);
					popup.OnClose += popupTask.Next;
					// Only the first box popup plays the stamp animation when shown.
					if (bi == bonusBoxInfo[0])
					{
						popup.OnShow += componentInChildren.ShowStampAndPopup;
					}
					popup.Show();
				}, PopUpAlphaType.Light);
			});
		}
	}

	private void showGetItemPopup(TaskQueue popupTask)
	{
		// Plain item popups are skipped when bonus boxes exist, because each box popup already
		// receives getItemList.
		if (bonusBoxInfo != null || getItemList == null)
		{
			return;
		}
		NetworkModel.BonusItem[] array = getItemList;
		foreach (NetworkModel.BonusItem getItem in array)
		{
			popupTask.Enqueue(delegate
			{
				RewardData data = new RewardData(getItem.itemType, getItem.itemId, getItem.itemNum);
				string title = getItem.title;
				BasePopUp<AchieveRewardPopup>.CreateInstance(delegate(AchieveRewardPopup popup)
				{
					popup.SetData(data);
					popup.UpdateTitle(title);
					popup.Show();
					popup.OnClose += popupTask.Next;
				}, PopUpAlphaType.Light);
			});
		}
	}

	private void showSeventhPointPopup(TaskQueue popupTask)
	{
		// The gain is current minus old. For example, 10 before and 13 now gives 3, so the popup
		// shows and is given the old value.
		long num = SingletonBase<global::Player>.Instance.UserStatus.seventhPoint - oldSeventhPoint;
		if (num > 0)
		{
			popupTask.Enqueue(delegate
			{
				BasePopUp<SeventhPointPopup>.CreateInstance(delegate(SeventhPointPopup popup)
				{
					popup.SetData(oldSeventhPoint);
					popup.OnClose += popupTask.Next;
					popup.Show();
				}, PopUpAlphaType.Light);
			});
		}
	}

	private void showEventBoxGachaPopup(TaskQueue popupTask)
	{
		if (Res.getResetTarget != null)
		{
			popupTask.Enqueue(delegate
			{
				BasePopUp<IdolDetailPopup>.CreateInstance(delegate(IdolDetailPopup popup)
				{
					popup.Manager.SetMaster(Res.getResetTarget.Master, popup.Show, false, false, false, 0L);
					popup.OnClose += popupTask.Next;
				}, PopUpAlphaType.Light);
			});
		}
		if (getItemList != null)
		{
			// Entries with the same item type and id are merged by summing their counts, so two
			// entries of 5 and 3 become one reward of 8.
			var enumerable = getItemList.GroupBy((NetworkModel.BonusItem i) => new
			{
				i.itemType,
				i.itemId
			});
			List<RewardData> rewardDatas = enumerable.Select(g => new RewardData(g.Key.itemType, g.Key.itemId, g.Sum((NetworkModel.BonusItem i) => i.itemNum))).ToList();
			popupTask.Enqueue(delegate
			{
				BasePopUp<AchieveRewardPopup>.CreateInstance(delegate(AchieveRewardPopup popup)
				{
					popup.SetData(rewardDatas);
					popup.UpdateTitle(MessageID.EventGachaResultPopupTitle);
					popup.UpdateAttention(MessageID.EventGachaPopupAttention);
					popup.Show();
					popup.OnClose += popupTask.Next;
				}, PopUpAlphaType.Light);
			});
			NetworkModel.EventBoxDetail eventBoxDetail = Res.gacha.eventBoxDetail;
			// When the box count has reached its maximum, a notice about the automatic reset
			// follows the reward popup. This branch reads Res.gacha, so the response must contain
			// a gacha.
			if (eventBoxDetail.boxNum == eventBoxDetail.boxMaxNum)
			{
				popupTask.Enqueue(delegate
				{
					SimplePopup.CreateInstance(delegate(SimplePopup popup)
					{
						popup.AddTitle();
						popup.AddTopInformation(MessageID.EventGachaAutoReset);
						popup.AddButton(MessageID.ButtonLabelOK, null, MessageID.None, null);
						popup.OnClose += popupTask.Next;
					}, PopUpAlphaType.Light);
				});
			}
		}
	}
}
