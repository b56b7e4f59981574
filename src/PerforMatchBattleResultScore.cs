/*
 * Fills the score panel from the battle result. It loads the leader's standing illustration and
 * writes the team-point gain and loss plus six numeric results into image strings. It then picks
 * the two team icons and the WIN or LOSE mark, and hides the win-streak row after a loss. The win
 * or lose sound plays when the result-mark tween finishes showing.
 */
using System;
using Donuts.Common;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class PerforMatchBattleResultScore : MonoBehaviour
{
	public enum ResultType { None = 0, Win = 1, Lose = 2 }

	[SerializeField]
	private RawImage chara;
	[SerializeField]
	private FrameTween resultMarkTween;

	[SerializeField]
	private FrameTween[] animations;

	[SerializeField]
	private RawImage panel;
	[SerializeField]
	private PvpResultMark result;

	[SerializeField]
	private Image myTeam;
	[SerializeField]
	private Image enemyTeam;

	[SerializeField]
	private Image ResultMark;	//WIN/LOSE

	[SerializeField]
	private ImageString getTeamPoint;   //獲得ポイント
	[SerializeField]
	private ImageString attackTeamPoint; //低下ポイント
	[SerializeField]
	private ImageString getEventPoint;
	[SerializeField]
	private ImageString numEventPoint;
	[SerializeField]
	private ImageString eventRanking;
	[SerializeField]
	private ImageString straightWings; //最大連勝数
	[SerializeField]
	private ImageString getExp;

	[SerializeField]
	private ImageString getMoney;

	[SerializeField]
	private Sprite[] typeImages;
	[SerializeField]
	private Sprite[] resultImages;

	public void Initialize(TaskQueue task, NetworkModel.ResTeamBattleResult res, System.Action onFinish)
	{
		var eventResult = res.teamBattleEventResult;

		// 表裏にかかわらず主催者ユーザーを使用する
		var leaderFacialImaeId = (int)SingletonBase<Player>.Instance.UserEventUnitList[0].GetLeader().Master.FacialImageId;
		task.EnqueueLoadTexture(CardMaster.GetStandUpIllustFileName(leaderFacialImaeId), tex =>
		{
			chara.texture = tex;
		});

		getTeamPoint.Width -= 5f;
		attackTeamPoint.Width -= 5f;
		eventRanking.Width -= 4f;

		getEventPoint.Initialize(ImageString.Type.LiveStageUnit);
		new[] { numEventPoint, getExp, getMoney }.ForEach(p => p.Initialize(ImageString.Type.LiveStageScoreBlue));
		getTeamPoint.SetText("+" + eventResult.getTeamPoint); //獲得ポイント
		attackTeamPoint.SetText("-" + eventResult.attackTeamPoint); //低下ポイント
		// Values are cast to int and listed in the same order as the image strings they are
		// written to below.
		var pointList = new[]{
			(int)eventResult.getUserEventPoint, //獲得イベントポイント
			(int)eventResult.userEventPoint,   //総ポイント
			(int)eventResult.eventRanking,    //イベントランキング
			(int)eventResult.straightWins,    //最大連勝数
			(int)res.getExp,		  //獲得経験値
			(int)res.getMoney		  //獲得マネー
		};
		var count = 0;
		// count walks pointList in step with the array: getEventPoint gets the gained event
		// points, and so on down to getMoney getting the money.
		new[] { getEventPoint, numEventPoint, eventRanking, straightWings, getExp, getMoney }.ForEach(p => { p.SetText(pointList[count]); count++; });

		var manager = PerforMatchPlayStatus.Instance;
		// Team values are 1-based: team 1 uses typeImages[0].
		myTeam.sprite = typeImages[manager.UserStatus.team - 1];
		enemyTeam.sprite = typeImages[manager.BattlePreparation.teamBattleRivalStatus.team - 1];

		var resultType = (ResultType)eventResult.matchResultType;
		// Any result other than Win, including None, shows resultImages[1].
		ResultMark.sprite = resultType == ResultType.Win ? resultImages[0] : resultImages[1];
		ResultMark.SetNativeSize();

		if(resultType == ResultType.Lose)
		{
			straightWings.transform.parent.gameObject.SetActive(false); //負けときは最大連勝数を非表示
		}

		resultMarkTween.OnShowFinish.AddListener(() =>
		{
			SE se = (resultType == ResultType.Win) ? SE.BattleWin : SE.BattleLose;
			SoundManager.Instance.PlaySE(se);

		});

	}

	public void Show()
	{
		// Tweens on inactive objects are skipped.
		animations.ForEach(t =>{
			if (t.gameObject.activeSelf)
			{
				t.StartTween();
			}
		});
	}

}
