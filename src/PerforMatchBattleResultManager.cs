/*
 * Requests the team-battle result for the current battle id. On success it clears the saved
 * PerforMatch status, copies the returned user status into the player and builds the result
 * screen. OnTapNext then moves through phases. Score shows the score and event-point rewards.
 * Reward optionally shows straight-win rewards, and PointUpTime optionally shows a bonus-time
 * animation. After the last phase the PerforMatch top scene is loaded. Input is blocked while
 * animations play and released by tween or animation callbacks, and each panel's finish callback
 * brings back the tap prompt.
 */
using Donuts;
using Donuts.Common;
using Donuts.Network;
using System;
using UnityEngine;

public class PerforMatchBattleResultManager : PerforMatchSceneBase
{
	public enum Phase { Score = 1, Reward, PointUpTime }

	Phase phase = Phase.Score;

	const int NoEventErrorCode = 3207;

	const int AlreadyReceivedErrorCode = 3227;

	[SerializeField]
	private PerforMatchBattleResultScore score;
	[SerializeField]
	private PerforMatchBattleResultReward rewardEventPoint;
	[SerializeField]
	private PerforMatchBattleResultReward rewardStraightWins;

	[SerializeField]
	private PerforMatchBattleResultPointUpTime pointUpTime;

	[SerializeField]
	private AdditiveBlinkerBase tapToNext;
	[SerializeField]
	private FrameTween tapToNextTween;

	[SerializeField]
	private LevelUpAnimationManager levelUpAnim;

	NetworkModel.ResTeamBattleResult res;

	void Start()
	{
		var req = SingletonBase<ApiClient>.Instance.MakeRequest<NetworkModel.ResTeamBattleResult>(
			new StringParam<long>("battleId", PerforMatchPlayStatus.Instance.BattlePreparation.battleId)
		);
		req.OnSuccess += res =>
		{
			SaveManager.DeleteKey(SaveKey.perforMatchStatus);
			SaveManager.Save();
			Copier.CopyProperty(res.userStatus, SingletonBase<Player>.Instance.UserStatus);
			this.res = res;
			initialize();
		};
		// Removes the default error handler so that only the popup below handles failures.
		req.OnError -= req.DefaultError;
		req.OnError += e => {
			SimplePopup.OkMessageWindow(e.errorMessage, () =>
				{
					// For these two codes the saved status is discarded and the load-error path
					// runs. Any other error retries the same request once the popup is closed.
					if (e.errorCode == NoEventErrorCode || e.errorCode == AlreadyReceivedErrorCode)
					{
						SaveManager.DeleteKey(SaveKey.perforMatchStatus);
						SaveManager.Save();
						onLoadError();
					}
					else
					{
						StartCoroutine(req.Connect());
					}
				}
			);
		};
		StartCoroutine(req.Connect());
	}

	void initialize()
	{
		setupUnitTypeIcon(PerforMatchPlayStatus.Instance.UserStatus.team);

		System.Action showNext = () => { showTapToNext(); };
		// This block is lifted when tapToNextTween finishes its show tween.
		InputBlocker.Instance.Block(); //アニメーション中にユーザーのタップを受け付けない
		tapToNextTween.OnShowFinish.AddListener(() =>
		{
			InputBlocker.Instance.Release();
		});

		score.Initialize(initTask, res, showNext);
		rewardEventPoint.Initialize(initTask, res.rewardEventAchieveList, () =>
		{
			// The level-up animation plays here only when no straight-wins panel follows.
			// Otherwise the straight-wins callback plays it, so it plays once.
			if(res.rewardEventStraightWinsList == null && res.levelUpFlg){
				this.levelUpAnim.Play();
			}
			showNext.Invoke();
		});
		rewardStraightWins.Initialize(initTask, res.rewardEventStraightWinsList, () =>
		{
			if (res.levelUpFlg)
			{
				this.levelUpAnim.Play();
			}
			// Releases the block that OnTapNext sets when it shows the straight-wins panel.
			InputBlocker.Instance.Release();
			showNext.Invoke();
		});
		pointUpTime.Initialize(showNext);

		startTask(() =>
		{
			score.Show();
			rewardEventPoint.Show();
			tapToNextTween.StartTween ();
			SoundManager.Instance.PlayBGM (BgmID.MyPage);
		});
	}

	public void OnTapNext()
	{
		// The prompt is hidden on every tap. Each branch then either shows a panel whose finish
		// callback restores the prompt, or shows the prompt itself and leaves for the top scene.
		this.tapToNext.transform.parent.gameObject.SetActive(false);
		this.tapToNext.StopBlink();
		switch (this.phase)
		{
			case Phase.Score:
				if (res.rewardEventStraightWinsList != null)
				{
					rewardEventPoint.Hide();
					rewardStraightWins.Show();
					InputBlocker.Instance.Block();
					phase = Phase.Reward;
				}
				else if (res.teamBattleEventResult.isBonusTime)
				{
					this.pointUpTime.Show();
					this.phase = Phase.PointUpTime;
				}
				else
				{
					showTapToNext();
					SceneManager.Instance.LoadScene(Scene.PerforMatchTop);
				}
				break;
			case Phase.Reward:
				if (res.teamBattleEventResult.isBonusTime)
				{
					this.pointUpTime.Show();
					this.phase = Phase.PointUpTime;
				}
				else
				{
					showTapToNext();
					SceneManager.Instance.LoadScene(Scene.PerforMatchTop);
				}
				break;
			case Phase.PointUpTime:
				showTapToNext();
				SceneManager.Instance.LoadScene(Scene.PerforMatchTop);
				break;
			default:
				break;
		}
		SoundManager.Instance.PlaySE (SE.ButtonTap);
	}

	private void showTapToNext()
	{
		this.tapToNext.transform.parent.gameObject.SetActive(true);
		this.tapToNext.StartBlink();
	}
}
