/*
 * Shows the round counter, two countdowns and each team's site and boss point totals, and marks
 * the player's team row.
 */
using UnityEngine;
using UnityEngine.UI;

using NetworkModel;
using Donuts.Common;


public class JackMapRoundPanel : MonoBehaviour
{
	const float TeamHeight = 41.75f;

	[SerializeField]
	Text roundId;
	[SerializeField]
	Text roundEndTimer;
	[SerializeField]
	Text mapUpdateTimer;
	[SerializeField]
	Text[] siteNums;
	[SerializeField]
	Text[] bossPoints;
	[SerializeField]
	Transform myTeamFrame;
	[SerializeField]
	Button teamCheckButton;

	public void SetData(NetworkModel.ResJackMap data)
	{
		roundId.text = string.Format("{0}/{1}", data.eventInfo.roundId, data.eventInfo.maxRoundId);
		setTimer(roundEndTimer, data.eventInfo.roundEndTime);
		setTimer(mapUpdateTimer, data.eventInfo.mapUpdateTime);

		var teams = data.teamInfoList;
		for (int i = 0; i < teams.Length; i++) {
			// Row i shows team i, padded to two digits: 7 becomes 07.
			siteNums[i].text = teams[i].siteNum.ToString("00");
			bossPoints[i].text = teams[i].bossPoint.ToString("00");
		}

		// The frame moves down one 41.75 row per team id: team 2 shifts it by -83.5.
		myTeamFrame.AddPositionY(data.teamId * -TeamHeight);

		teamCheckButton.AddTapSE();
		teamCheckButton.onClick.AddListener(() => {
			BasePopUp<JackTeamCheckPopup>.CreateInstance(popup => {
				popup.SetData(data.teamId);
				popup.Show();
			}, PopUpAlphaType.Light);
		});
	}

	void setTimer(Text timer, long unixTime)
	{
		// The timer starts from the seconds left, such as an end of 5000 at now 4000 giving 1000.
		var time = unixTime - Utility.GetUnixTime();
		StartCoroutine(GameUtility.UpdateTimer(time, t => {
			timer.text = GameUtility.UnixTimeToFormattedTime(t, "{0:D2}:{1:D2}:{2:D2}");
		}, null));
	}
}
