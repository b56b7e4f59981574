/*
 * Applies a negative top padding when nested under a FriendManager.
 */
using NetworkModel;

public class FriendScrollList : ScrollListBase<FriendListData> {
	const int FriendPaddingTop = -30;
	protected override void Start() {
		if (GetComponentInParent<FriendManager>() != null) {
			paddingTop = FriendPaddingTop;
		}
	}
}
