/*
 * Shows one unit as a tab menu node. Its label is the unit ID, and its appeal and defense icons
 * follow the unit's flags. The flag group is hidden while the node is active. UnitData wraps the
 * unit and builds the menu image name from the two-digit unit ID.
 */
using NetworkModel;
using UnityEngine;
using UnityEngine.UI;

public class UnitEditMenuNode : CircleTabListMenuNode
{

	/// <summary>
	/// メニュー.
	/// </summary>
	[SerializeField]
	GameObject flags;
	
	[SerializeField]
	GameObject appealFlag;
	
	[SerializeField]
	GameObject defenseFlag;

    UserUnit data;

	public override void SetData(TabListSceneBase manager, TaskQueue task, TabListMenuData data, int index)
	{
		base.SetData(manager, task, data, index);
		this.data = (data as UnitData).Data;
		activeText.text = deactiveText.text = this.data.UnitId.ToString();
		UpdateFlag();
	}

	public override void SetActive(bool isActive)
	{
		base.SetActive(isActive);
		// Flag icons show only on inactive nodes.
		this.flags.SetActive(! isActive);
	}

	public void UpdateFlag()
	{
		this.appealFlag.SetActive( data.IsAppeal);
		this.defenseFlag.SetActive( data.IsDefense);
	}

	/// <summary>
	/// TabListのデータ用ユニットデータクラス
	/// </summary>
	public class UnitData : TabListMenuData
	{
		public UserUnit Data { get; private set; }

		public UnitData(UserUnit data)
		{
			this.Data = data;
		}

		public override string MenuPath
		{
			// A UnitId of 3 gives "chara_menu_03.png".
			get { return "chara_menu_" + Data.UnitId.ToString("00") + ".png"; }
		}
	}
}
