/*
 * Shows a dormitory's card count against its capacity and lets the player rename it or open the
 * dormitory list popup. Initialize must run first: it fills the card id list and capacity that
 * updateNum and RemoveCards read, and it wires the rename request and the popup listeners. When
 * the popup closes, the capacity is read again from the list manager's entry with the same
 * dormitory id.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using Donuts;
using Donuts.Network;
using NetworkModel;

public class DormitoryInfoPanel : MonoBehaviour
{
	[SerializeField] InputFieldEvent name;
	[SerializeField] Text currentNum;
	[SerializeField] Button showPopupButton;

	List<long> cardIds;
	long maxNum;

	public string Name { get; private set; }

	public void Initialize(long dormitoryId, ResDormitoryMain info)
	{
		cardIds = info.dormitoryCardList.Select(c => c.userCardId).ToList();
		maxNum = info.maxNum;
		updateNum();

		// name
		Name = info.name;
		name.Initialize(Name);

		name.onEndEdit.AddListener(newName =>
		{
			// rename
			var request = ApiClient.Instance.MakeRequest<ResDormitoryRename>(
				new StringParam<long>("userDormitoryId", dormitoryId),
				new StringParam<string>("name", newName)
			);
			request.OnSuccess += res =>
			{
				// Name holds the last name the server accepted, so a failed rename can put it back
				// into the field.
				Name = newName;
			};
			request.OnError += error =>
			{
				name.text = Name;
			};
			StartCoroutine(request.Connect());
		});

		// move
		showPopupButton.onClick.AddListener(() =>
		{
			BasePopUp<DormitoryListPopup>.CreateInstance(popup =>
			{
				var listManager = popup.GetComponentInChildren<DormitoryListManager>();
				listManager.CurrentDormitoryId = dormitoryId;

				popup.OnClose += () =>
				{
					var currentDormitory = listManager.GetAllData().First(d => d.Data.userDormitoryId == dormitoryId);
					maxNum = currentDormitory.Data.maxNum;
					updateNum();
				};
			});
		});
		showPopupButton.AddTapSE();
	}

	public void RemoveCards(long[] removeCardIds)
	{
		removeCardIds.ForEach(c => cardIds.Remove(c));
		updateNum();
	}

	public void updateNum()
	{
		currentNum.text = cardIds.Count + "/" + maxNum;
	}
}
