/*
 * Row data pairing a friend or search result with its relation type; a Search row takes the
 * relation from its own field.
 */
using NetworkModel;

public class FriendListData : IListData {
	public FriendListData(Friend friend, RelationType relationType) {
		Friend = friend;
		RelationType = relationType;
	}

	public FriendListData(Search search) {
		Friend = search;
		RelationType = (RelationType)search.relationType;
	}

	#region IListData implementation
	public bool IsSelected { get; set; }
	public bool IsPickuped { get; set; }
	#endregion

	public Friend Friend { get; private set; }
	public RelationType RelationType { get; private set; }
}
