/*
 * Ornament slot node that adds a name label to the base slot behaviour. Initialize moves the
 * label's parent under the nameList container after base setup. SetData shows the ornament's
 * master name, or "---" when no ornament is given.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Donuts;
using Donuts.Datas;

using UnityEngine.EventSystems;
using NetworkModel;

public class CharacterDetailOrnamentNodeBase : OrnamentSlotNode
{
	[SerializeField] private RectTransform nameList = null;
	[SerializeField] private Text nameText = null;

	public override void Initialize(Action<NetworkModel.OrnamentLimitInfomarion> onSelect)
	{
		base.Initialize(onSelect);
		nameText.transform.parent.SetParent(nameList);
	}

	public override void SetData(long totalSlotNum, NetworkModel.OrnamentLimitInfomarion ornament = null, long slotPosition = -1)
	{
		base.SetData(totalSlotNum, ornament, slotPosition);

		nameText.text = ornament != null ? ornament.Master.Name : "---";
	}
}
