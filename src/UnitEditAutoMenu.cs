/*
 * Backs the auto-build menu. Each preset button ranks the player's cards by its own score and
 * greedily fills a unit within the charisma limit, without repeating a character. It then hands
 * the list to the card manager, flags the edit as changed and closes. Type buttons also regroup
 * the result into per-type groups of three. Remove-all asks for confirmation and then clears the
 * unit.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using NetworkModel;
using UnityEngine.UI;

public class UnitEditAutoMenu : MenuBase {
	
	[SerializeField]
	UnitEditManager manager;
	[SerializeField]
	UnitEditCardManager cardManager;
	[SerializeField]
	Button atk;
	[SerializeField]
	Button hp;
	[SerializeField]
	Button balance;
	[SerializeField]
	Button[] types;
	[SerializeField]
	Button removeAll;
	[SerializeField]
	Button open;
	
	void Awake() {

		removeAll.onClick.AddListener(() => {
			BasePopUp<SimplePopup>.CreateInstance(popup => {
				popup.AddTitle();
				popup.AddTopInformation(MessageID.UnitEditRemoveAllConfirm);
				popup.AddButton(
					MessageID.ButtonLabelYes,
					() => {
						cardManager.SetData(new List<UserCard>());
						manager.IsChanged = true;
					},
					MessageID.ButtonLabelNo);
			}, PopUpAlphaType.Light);
		});
		removeAll.AddTapSE();
		open.AddTapSE();
		
		setButton(atk, c => c.GetAtk(true));
		setButton(hp, c => c.GetHP(true));
		// Balance weights attack three times: HP 2000 and attack 1000 rank as 5000.
		setButton(balance, c => c.GetHP(true) + c.GetAtk(true) * 3);
		// Index 0 of types gets no listener; button t favours cards whose class equals t, so
		// attack 1000 of that class (140000) outranks attack 1300 of another class (130000).
		for(var t = 1; t < types.Length; ++t) {
			// Copied so each lambda keeps its own class value instead of sharing the loop
			// variable.
			var ct = t;
			setButton(types[t], c => {
				var b = c.Master.CardTypeMaster.Class == ct;
				var val = b ? 140 : 100;
				return c.GetAtk(true) * val;
			}, true);
		}
	}

	void setButton(Button button, System.Func<UserCard, long> keySelector, bool isLive = false) {
		button.onClick.AddListener(() => {
			var unit = new List<UserCard>();
			
			// カードを能力で降順ソート
			var sorted = Player.Instance.UserCardList.OrderByDescending(keySelector);
			
			var currentCharisma = Player.Instance.UserStatus.maxCharisma;
			foreach(var card in sorted) {
				// 同じキャラクターが重複する場合は無視
				if(unit.All(c => c.Master.FacialImageId != card.Master.FacialImageId) && card.Master.Cost <= currentCharisma) {
					unit.Add(card);
					currentCharisma -= card.Master.Cost;
					// 総当たりではなさそうだ…
					if(unit.Count == UserUnit.MaxCount) break;
				}
			}
			if(isLive) {
				unit = sortForLive(unit, keySelector);
			}
			// 足りない分はnullで埋める
			while(unit.Count != UserUnit.MaxCount) {
				unit.Add(null);
			}
			cardManager.SetData(unit);
			manager.IsChanged = true;
			Hide();
		});
		button.AddTapSE();
	}

	List<UserCard> sortForLive(List<UserCard> unit, System.Func<UserCard, long> keySelector) {
		var sorted = new List<UserCard>();
		// Builds up to three groups of three in the order the card manager slices them. Each round
		// picks the type whose best three cards score highest, adds them padded with nulls, and
		// removes them from unit.
		for(var i = 0; i < 3 && unit.Count > 0; ++i) {
			var maxAtk = 0f;
			List<UserCard> select = null;
			for(var type = 1; type <= 6; ++type) {
				// タイプごとに
				var list = unit
				.Where(c => c.Master.CardTypeMaster.Class == type)
				.OrderByDescending(keySelector)
				.Take(3)
				.OrderByDescending(c => c.Master.LiveSkillLeaderMaster.Effect)
				.ToList();

				if(list.Count > 0) {
					var leaderBonus = 100 + list[0].Master.LiveSkillLeaderMaster.Effect;
					// Keys 500, 400 and 300 with leader effect 20 give 1200 × 120 = 144000.
					var atk = list.Sum(keySelector) * leaderBonus;
					if(atk > maxAtk) {
						select = list;
						maxAtk = atk;
					}
				}
			}
			
			for(var j = 0; j < 3; ++j) {
				if(j < select.Count) {
					sorted.Add(select[j]);
					unit.Remove(select[j]);
				}
				else {
					sorted.Add(null);
				}
			}
		}
		
		// Cards left out of every group fill the remaining null slots from the front.
		unit.ForEach(c => sorted[sorted.IndexOf(null)] = c);
		return sorted;
	}
}
