/*
 * Shows one unit as a carousel node with a three-by-three icon grid. It keeps the leader card id
 * of each group for the skill popup that opens on long tap, and it calls back to its owner
 * whenever it is picked up.
 */
using Donuts;
using System;
using UnityEngine;

public class LiveStageUnitNode : CarouselNode
{
	[SerializeField]
	private LiveStageIcon[] icons;

	private ChartType chartType;

	private Action onPickupChange;

	private long[] leaderCardIds = new long[3];

	public void Initialize(NetworkModel.UserUnit unit, ChartType chartType, Action onPickupChange)
	{
		base.gameObject.SetActive(true);
		this.chartType = chartType;
		this.onPickupChange = onPickupChange;
		NetworkModel.UnitCard[] unitCardList = unit.unitCardList;
		foreach (NetworkModel.UnitCard userCard in unitCardList)
		{
			// Group and position (each 1 to 3) map row by row to the slot index; for example,
			// group 2 and position 3 give (2-1)*3 + 3-1 = 5.
			icons[(userCard.group - 1) * 3 + userCard.position - 1].SetData(userCard.Master, chartType);
			if (userCard.position == 1 && userCard.userCardId > 0)
			{
				leaderCardIds[userCard.group - 1] = userCard.Master.CardId;
			}
		}
		// When a unit has 1 to 8 cards and no tutorial is running, slots from the card count up to
		// index 8 get empty icons.
		if (unit.unitCardList.Length < 9 && unit.unitCardList.Length > 0 && !Donuts.Common.SingletonBase<TutorialManager>.Instance.InTutorial)
		{
			for (int j = unit.unitCardList.Length; j < 9; j++)
			{
				icons[j].SetData(null, chartType);
			}
		}
	}

	public void OnLongTap()
	{
		LiveSkillPopup.CreateInstance(leaderCardIds, chartType, true);
	}

	public override void Pickup()
	{
		// The owner's callback runs before the base pickup.
		onPickupChange();
		base.Pickup();
	}
}
