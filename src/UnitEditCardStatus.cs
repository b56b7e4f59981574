/*
 * Shows one card's icon, name, level, HP, attack, cost and both skill texts, or placeholder text
 * when the slot is empty. SetData is the entry point: a null card goes to Clear, and any other
 * card goes to setData, which subclasses can extend. Toggling live mode refreshes only HP and
 * attack, since those come from getHp and getAtk.
 */
using UnityEngine;
using NetworkModel;
using UnityEngine.UI;

public class UnitEditCardStatus : UnitEditIngToggleStatus {

	public UserCard Data { get; private set; }

	[SerializeField]
	protected CardIcon icon;
	[SerializeField]
	Text cardName;
	[SerializeField]
	Text level;
	[SerializeField]
	Text cp;
	
	[SerializeField]
	Text battleSkillName;
	[SerializeField]
	Text battleSkillDescription;
	
	[SerializeField]
	Text liveSkillName;
	[SerializeField]
	Text liveSkillDescription;
	
	#region methods and events

	public void SetData(UserCard card) {
		Data = card;
		if(card != null) {
			setData();
		}
		else {
			Clear();
		}
	}

	/// <summary>
	/// Requires Data to be set; callers check for null before calling it.
	/// </summary>
	protected virtual void setData() {
		var master = Data.Master;
		
		icon.SetData(master);
		cardName.text = master.CardName;

		level.text = Data.level.ToString();
		hp.text = getHp(Data).ToString();
		atk.text = getAtk(Data).ToString();
		cp.text = master.Cost.ToString();
		
		battleSkillName.text = master.SkillMemberMaster.SkillName;
		battleSkillDescription.text = master.SkillMemberMaster.Description;
		
		liveSkillName.text = master.LiveSkillMemberMaster.SkillName;
		liveSkillDescription.text = master.LiveSkillMemberMaster.Description;
	}
	
	/// <summary>
	/// Clears the icon and fills every text with fillString, "---" by default.
	/// </summary>
	public virtual void Clear(string fillString = "---") {
		icon.Clear();
		cardName.text = fillString;
		
		level.text = fillString;
		hp.text = fillString;
		atk.text = fillString;
		cp.text = fillString;
		
		battleSkillName.text = fillString;
		battleSkillDescription.text = fillString;
		
		liveSkillName.text = fillString;
		liveSkillDescription.text = fillString;
	}

	protected override void onToggleIng() {
		base.onToggleIng();

		if(Data != null) {
			hp.text = getHp(Data).ToString();
			atk.text = getAtk(Data).ToString();
		}
	}
	#endregion
}
