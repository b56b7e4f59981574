/*
 * Shows a guest's first leader card, name and level, and offers to send them a friend request. OK
 * sends the request for the guest's user ID. Cancel only hides the popup.
 */
using Donuts.Network;
using UnityEngine;
using UnityEngine.UI;

using Donuts;

public class FriendRequestPopup : FlatPopup<FriendRequestPopup>
{
	public void SetData(NetworkModel.Guest guest)
	{
		// Only the first entry of groupLeaderList is used for the icon.
		getChild<CardIcon>("CardIcon").SetData(CardMaster.GetByPK(guest.groupLeaderList[0]));
		// "{1,3}" right-aligns the level in three characters, so level 7 shows as "Lv.  7" under
		// the name.
		getChild<Text>("Name").text = string.Format("{0}\nLv.{1,3}", guest.userName, guest.level);
		getChild<Text>("Info").text = MessageManager.GetMessage(MessageID.LiveStageFriendRequest);
		var okButton = setOKButton();
		okButton.onClick.AddListener(() => request(guest.userId));

		var cancelButton = getChild<Button>("Cancel");
		cancelButton.onClick.AddListener(Hide);
		cancelButton.AddCancelSE();

		setCloseButton(false);

		if (TutorialManager.Instance.InTutorial)
		{
			setUnderAdvOrder();
		}
	}

	private void request(long userId)
	{
		// The single user ID is sent wrapped in a one-element list parameter.
		var request = ApiClient.Instance.MakeRequest<NetworkModel.ResFriendRequest>(new ListParam<long>("userId", new long[]
		{
			userId
		}));
		request.OnSuccess += delegate(NetworkModel.ResFriendRequest res)
		{
			BasePopUp<SimplePopup>.CreateInstance(delegate(SimplePopup popup)
			{
				popup.AddTopInformation(MessageID.LiveStageFriendRequestResult);
				popup.AddButton(MessageID.ButtonLabelOK);
				// Closing the result message also hides this popup, so both close together.
				popup.OnClose += Hide;
			});
		};
		StartCoroutine(request.Connect());
	}
}
