/*
 * Fills the combo panel's card icons from an array of card masters, works out which combos those
 * cards complete, and stores the result in listData for subclasses to show, with the count written
 * to the number label. makeList builds the list view, and UpdateData runs again whenever the cards
 * change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using NetworkModel;
using Object = UnityEngine.Object;
using UnityEngine.UI;

public class UnitComboManagerBase : MonoBehaviour {

	[SerializeField]
	Text number;
	[SerializeField]
	protected CardIcon[] cards;
	[SerializeField]
	protected ComboListManager manager;

	protected List<ComboListData> listData;

	/// <summary>
	/// A height of -1 passes no callback; any other value is applied through SetHeight once the
	/// list is made.
	/// </summary>
	protected void makeList(float height = -1) {
		System.Action callback = null;
		if(height != -1) {
			callback = () => {
				manager.SetHeight(height);
			};
		}
		manager.MakeList(callback, height: height);
	}
	
	public virtual void UpdateData(CardMaster[] masters) {
		
		// カードを更新
		for(int i = 0; i < masters.Length; i++) {
			cards[i].SetData(masters[i]);
		}
		
		// コンボIDとカードアイコンの対応
		var dic = new AutoInitializeDictionary<int, List<CardIcon>>();
		for(int i = 0; i < masters.Length; i++) {
			if(masters[i] == null) continue;
			
			// ComboIds is a comma-separated id list: for "3,0,7" this card's icon joins the lists
			// for combos 3 and 7, and 0 is skipped.
			masters[i].ComboIds.Split(',').ForEach(idStr => {
				var id = int.Parse(idStr);
				if(id != 0) dic[id].Add(cards[i]);
			});
		}
		
		// リストを作成
		listData = ComboMaster.FindAll(
		m => {
			// A combo is kept only when the number of its member icons lies within CardNum_1 to
			// CardNum_2 inclusive.
			return dic.ContainsKey(m.ComboId) && dic[m.ComboId].Count >= m.CardNum_1 && dic[m.ComboId].Count <= m.CardNum_2;
		})
		.Select(m => new ComboListData(m, cards, dic[m.ComboId])).ToList();
		
		number.text = listData.Count.ToString();
	}
}
