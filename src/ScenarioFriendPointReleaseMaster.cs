/*
 * Scenario release paid with friend points, where Num is the cost. CanRelease compares the
 * player's points with Num. The confirm popup shows the points before and after payment and calls
 * the caller's callback on Yes, while the shortage popup offers only OK.
 */
using System;

using UnityEngine;
using P31RestKit;
using NetworkModel;

public class ScenarioFriendPointReleaseMaster : ScenarioReleaseMaster
{
    public override int ReleaseSpriteIndex
    {
        get
        {
            // The sprite index is taken from Type rather than from ContentId.
            return this.Type;
        }
    }

    protected override string getMessage(string episodeName)
    {
        var id = MessageID.ScenarioReleaseConfirmUseFriendPoint;
        return MessageManager.GetMessage(id, this.Num, episodeName);
    }

    public override bool CanRelease()
    {
        return Player.Instance.UserStatus.friendPoint >= this.Num;
    }

    public override void ShowConfirmPopup(PlayableEpisodeListData data, Action callback = null)
    {
        BasePopUp<SimplePopup>.CreateInstance(popup =>
            {
                popup.AddTopInformation(this.getMessage(data.Title), 24);
                var existPoint = Player.Instance.UserStatus.friendPoint;
                // Computed for display only and nothing is deducted here; for example, 500 points
                // owned with Num 200 shows 500 to 300.
                var afterPoint = existPoint - this.Num;
                popup.AddBeforeAfterArea(PopupPartBeforeAfter.Type.FriendPoint, existPoint, afterPoint);

                popup.AddButton(
                    MessageID.ButtonLabelYes,
                    callback,
                    MessageID.ButtonLabelNo);
            },
            PopUpAlphaType.Light);
    }

    public override void ShowShortagePopup()
    {
        BasePopUp<SimplePopup>.CreateInstance(popup =>
            {
                popup.AddTopInformation(MessageID.ScenarioReleaseFriendPointShortage);

                popup.AddButton(MessageID.ButtonLabelOK);

            },
            PopUpAlphaType.Light);
    }
}
