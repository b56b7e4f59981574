/*
 * Owns the unit's slot groups and recomputes the totals shown for them: HP, attack, cost against
 * max charisma, tension, attack per live type and the active combos. SetData spreads a flat card
 * list over the groups three at a time and then calls UpdateStatus. Slots also call UpdateStatus
 * after swaps. The live toggle state is saved and restored.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using NetworkModel;
using Donuts.Common;
using UnityEngine.UI;

public class UnitEditCardManager : UnitEditIngToggleStatus {

	[SerializeField]
	CardIcon draggingIcon;
	public CardIcon DraggingIcon {
		get {
			return draggingIcon;
		}
	}
	[SerializeField]
	UnitEditGroup[] groups;
	/// <summary>
	/// Flattens the slots in group order, so indexes 3k to 3k+2 belong to group k; each call builds
	/// a new array.
	/// </summary>
	public UnitEditCard[] Cards {
		get {
			return groups.SelectMany(g => g.Cards).ToArray();
		}
	}
	[SerializeField]
	UnitEditComboManager comboManager;

	[SerializeField]
	GameObject noCardFader;

	[SerializeField]
	Text cp;
	
	[SerializeField]
	Text tension;
	
	[SerializeField]
	Text[] typeAtkList;
	
	bool isInitialized = false;

	void Awake() {
		isIng.isOn = SaveManager.GetBool(SaveKey.UnitEditIsIng);
	}

	public void SetData(List<UserCard> cards) {
		for(var i = 0; i < groups.Length; ++i) {
			// cardsのコピー上で3つずつ抜き出す
			groups[i].SetCards(cards.Skip(i * 3).Take(3).ToArray());
		}
		UpdateStatus();
	}

	public void UpdateStatus() {
		groups.ForEach(g => g.Calculate());
		
		var cards = Cards.Select(c => c.Data).ToArray();
		
		hp.text = cards.Sum(
		c => c == null ? 0 : getHp(c))
		.ToString();
		atk.text = cards.Sum(
		c => c == null ? 0 : getAtk(c))
		.ToString();

		var masters = cards.Select(d => d == null ? null : d.Master).ToArray();
		comboManager.UpdateData(masters);

		// Empty slots count as 350 here: a total of 35000 gives 35000/100 + 200 = 550.
		var getHpTemp = cards.Sum(c => c == null ? 350 : getHp(c));
		tension.text = ((getHpTemp/100) + 200).ToString();

		// Each live type's figure is the sum, over all groups, of that type's entry in
		// LiveAtkList.
		for(var type = LiveCardType.vocal; type <= LiveCardType.dancer; ++type) {
			typeAtkList[(int)type].text = groups.Sum(g => g.LiveAtkList[(int)type]).ToString();
		}

		UpdateCp(cards.Sum(c => c == null ? 0 : c.Master.Cost));
		
		// カードが一枚もなければ透過を掛ける
		noCardFader.SetActive(cards[0] == null);
	}
	
	public void UpdateCp(int val) {
		var max = Player.Instance.UserStatus.maxCharisma;
		// A value over the limit is coloured, so 32 of 30 shows the 32 in colour.
		cp.text = string.Format(val <= max ? "{0}/{1}" : "<color=#f0187e>{0}</color>/{1}", val, max);
	}
	
	protected override void onToggleIng() {
		base.onToggleIng();

		var color = isIng.isOn ? ingColor : normalColor;
		
		tension.SetRGB(color);
		// Starts at 1, so the first type label keeps its colour.
		for(var i = 1; i < typeAtkList.Length; ++i) {
			typeAtkList[i].SetRGB(color);
		}

		UpdateStatus();

		SaveManager.SetBool(SaveKey.UnitEditIsIng, isIng.isOn);
		// 初期化後に実行するとカードを置き換えた際のSEが鳴らなくなってしまうので
		if(isInitialized) SoundManager.Instance.PlaySE(SE.ButtonTap);
		isInitialized = true;
	}
}
