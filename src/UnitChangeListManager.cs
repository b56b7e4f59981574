using System;
using System.Linq;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// List of the player's units in the unit change popup. Choosing a unit makes it the main unit on
/// the server and closes the popup.
/// </summary>
public class UnitChangeListManager : VerticalListManager<UnitChangeNode, UserUnit>
{
	[SerializeField] private Button closeButton;

	private Action onClose;

	/// <summary>
	/// Builds the list; onShow runs once it is made, onClose when the popup should close.
	/// </summary>
	public void MakeList(Action onShow, Action onClose)
	{
		this.onClose = onClose;
		closeButton.AddCancelSE();
		closeButton.onClick.AddListener(() => onClose());

		MakeList(Player.Instance.UserUnitList.ToList());
		if (onShow != null)
		{
			onShow();
		}
	}

	public void ChangeMainUnit(UserUnit unit)
	{
		// The main unit stays as it is: nothing to send.
		if (unit.IsMain)
		{
			onClose();
			return;
		}

		var request = SingletonBase<ApiClient>.Instance.MakeRequest<ResMainUnitChange>(
			new StringParam<long>("userUnitId", unit.userUnitId)
		);
		request.OnSuccess += res =>
		{
			unit.SetFlag(UnitFlag.Main);
			onClose();
		};
		StartCoroutine(request.Connect());
	}
}
