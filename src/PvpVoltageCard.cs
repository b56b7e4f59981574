/*
 * Builds and animates a slide-in card with a player's rating, win, lose and draw counts, straight
 * wins, name and ranking. For a rival, Initialize fills in the rival's name and ranking. For the
 * local player, it fills in the local name, point total and ranking. Show slides the card to y 0
 * and Hide slides it back to HideY over MoveTime, each with a matching frame fade. Both block
 * input until iTween's completion callback releases it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;

public class PvpVoltageCard : MonoBehaviour
{
	/// <summary>
	/// These values index imageStrings, so the serialized array order must be Voltage, TotalPoint,
	/// Win, Lose, Even.
	/// </summary>
	enum ImageStringType
	{
		Voltage,
		TotalPoint,

		Win,
		Lose,
		Even,
	}

	const int HideY = -640;
	const float MoveTime = .2f;

	[SerializeField]
	Button overlay;
	[SerializeField]
	GameObject tapToClose;
	[SerializeField]
	Image frame;
	[SerializeField]
	Text userName;
	[SerializeField]
	ImageString Rank;
	[SerializeField]
	ImageString StraightWins;
	[SerializeField]
	ImageString[] imageStrings;

	public void Initialize(ResPvpUserEventStatusBase status, bool isRival)
	{
		overlay.AddCancelSE();
		overlay.onClick.AddListener(Hide);

		frame.CrossFadeAlpha(0,0,false);

		imageStrings.ForEach(imageString => imageString.Initialize(ImageString.Type.LiveStageScore30));
		Rank.Initialize(ImageString.Type.LiveStageScore48);
		StraightWins.Initialize(ImageString.Type.PvpResultPink);

		// Result types 1, 2 and 3 fill the Win, Lose and Even slots. First throws if any of these
		// types is absent.
		var winInfo = status.matchResultInfo.First(r => r.matchResultType == 1);
		var loseInfo = status.matchResultInfo.First(r => r.matchResultType == 2);
		var evenInfo = status.matchResultInfo.First(r => r.matchResultType == 3);

		imageStrings[(int)ImageStringType.Voltage].SetText(status.rating);
		imageStrings[(int)ImageStringType.Win].SetText(winInfo.matchResultNum);
		imageStrings[(int)ImageStringType.Lose].SetText(loseInfo.matchResultNum);
		imageStrings[(int)ImageStringType.Even].SetText(evenInfo.matchResultNum);
		StraightWins.SetText(status.straightWins);

		//ゲストの場合
	    if(isRival)
	    {
			// The as cast yields null unless status really is a RivalPvpEventStatus, so isRival
			// must match the status type.
			var guest = status as RivalPvpEventStatus;

			userName.text = guest.UserName;

			imageStrings[(int)ImageStringType.TotalPoint].gameObject.SetActive(false);

			Rank.SetText(guest.eventRanking);
	    }
		else
		{
			userName.text = Player.Instance.UserStatus.userName;

			// Likewise, the local branch expects a UserPvPEventStatus.
			var host = status as UserPvPEventStatus;

			imageStrings[(int)ImageStringType.TotalPoint].SetText(host.numEventPoint);

			Rank.SetText(host.userEventRanking);
		}
	}

	public void Show()
	{
		InputBlocker.Instance.Block();

		overlay.gameObject.SetActive(true);

		frame.CrossFadeAlpha(1f, MoveTime, false);

		// onShow is called by name through iTween once the move ends; it shows the close hint and
		// releases input.
		iTween.MoveTo(gameObject, iTween.Hash(
			"y", 0,
			"time", MoveTime,
			"easeType", iTween.EaseType.linear,
			"onComplete", "onShow"
		));
	}

	void onShow()
	{
		tapToClose.SetActive(true);

		InputBlocker.Instance.Release();
	}

	public void Hide()
	{
		InputBlocker.Instance.Block();

		overlay.gameObject.SetActive(false);
		tapToClose.SetActive(false);

		frame.CrossFadeAlpha(0f, MoveTime, false);

		// On completion, iTween calls Release directly on the InputBlocker object, balancing the
		// Block above.
		iTween.MoveTo(gameObject, iTween.Hash(
			"y", HideY,
			"time", MoveTime,
			"easeType", iTween.EaseType.linear,
			"onComplete", "Release",
			"onCompleteTarget", InputBlocker.Instance.gameObject
		));
	}
}
