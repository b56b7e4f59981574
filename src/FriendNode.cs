/*
 * Fills a friend row or a player info panel with the profile image, name, level, last-login text
 * and colour, comment, and relation controls. The list overload binds from FriendListData and
 * forwards relation changes to the list manager with the row's user id. The second overload binds
 * from a user status and subscribes the caller's handler directly.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;

public class FriendNode : ListNodeBase<FriendListData, FriendListManager, FriendScrollList> {
	[SerializeField] private RawImage idolImage = null;
	[SerializeField] private Text userNameText = null;
	[SerializeField] private Text levelText = null;
	[SerializeField] private Text lastLoginTimeText = null;
	[SerializeField] private Text commentText = null;
	[SerializeField] private Image loginMarkImage = null;
	[SerializeField] private LoginColor[] loginColors = null;
	[SerializeField] private CommentButton commentButton = null;
	[SerializeField] private FriendRelationButton relationButton = null;
	[SerializeField] private Button button = null;

	private void Start() {
		// The row button is optional; when present, it opens the player info scene for this
		// friend.
		if (button != null) {
			button.AddTapSE();
			button.onClick.AddListener(() => {
				var loadParam = new PlayerInfoLoadParameter(Data.Friend.userId);
				SceneManager.Instance.LoadScene(Scene.PlayerInfo, loadParam);
			});
		}

		relationButton.OnRelationChange += (relationType) => {
			if (Data != null) {
				var userId = Data.Friend.userId;
				listManager.OnRelationChange(userId, relationType);
			}
		};
	}

	public override void ChangeData(int dataId, IListData data) {
		Data = data as FriendListData;
		var friend = Data.Friend;
		var imageStr = CardMaster.GetOrDefault(friend.profileCardId).GetCardFaceFileName();
		ResourceManager.Instance.LoadTexture(imageStr, t => {
			idolImage.texture = t;
		});
		userNameText.text = friend.userName;
		levelText.text = friend.level.ToString();
		lastLoginTimeText.text = GameUtility.GetLastLoginTimeString(Data.Friend.lastLoginTime);
		loginMarkImage.color = getLastLoginColor(Data.Friend.lastLoginTime);
		commentText.text = friend.comment;
		commentButton.UpdateData(friend.userId);
		relationButton.UpdateData(friend.userId, friend.friendRequestId, Data.RelationType);
		base.ChangeData(dataId, data);
	}

	public void ChangeData(UserStatusForPlayerInfo userStatus, Action<RelationType> onRelationChange) {
		userNameText.text = userStatus.userName;
		levelText.text = userStatus.level.ToString();
		lastLoginTimeText.text = GameUtility.GetLastLoginTimeString(userStatus.lastLoginTime);
		loginMarkImage.color = getLastLoginColor(userStatus.lastLoginTime);
		commentText.text = userStatus.comment;
		commentButton.UpdateData(userStatus.userId);
		// The handler is added on each call, so repeated calls register it repeatedly.
		relationButton.OnRelationChange += onRelationChange;
		relationButton.UpdateData(userStatus.userId, userStatus.friendRequestId, (RelationType)userStatus.relationType);
	}

	private Color32 getLastLoginColor(long lastLoginTime) {
		// Elapsed seconds since last login are converted to days, and the colour comes from the
		// last entry whose Day is at most that value, so entries must be ordered by ascending Day.
		// Example: with Days 0, 1 and 7, an elapsed 3.5 days picks the Day 1 entry.
		var ts = TimeSpan.FromSeconds(Utility.GetUnixTime() - lastLoginTime);
		return Array.FindLast(loginColors, c => c.Day <= ts.TotalDays).Color;
	}

	[Serializable]
	public struct LoginColor { public int Day; public Color32 Color; }
}
