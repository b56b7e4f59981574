/*
 * On relation change, a list without a FriendManager updates the matching Search entry directly.
 * With a FriendManager assigned, it reconnects and reactivates that manager instead.
 */
using UnityEngine;
using System;
using System.Linq;

public class FriendListManager : ListManagerBase<FriendListData, FriendScrollList> {
	[SerializeField] private FriendManager manager = null;

	public void OnRelationChange(long userId, NetworkModel.RelationType relationType) {
		if (manager == null) {
			var search = listDatas.Single(d => d.Friend.userId == userId).Friend as NetworkModel.Search;
			search.OnRelationChange(relationType);
		} else {
			manager.Connect(() => {
				manager.SetActive(true);
			});
		}
	}
}
