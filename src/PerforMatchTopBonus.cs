/*
 * Drives the top-screen banners for three timed boosts: an audience bonus tied to the team, an
 * event point-up and an item point-up. Initialize turns each server end time into seconds left and
 * passes it to UpdateScoreTimer. That method picks the On or Off sprite, shows or hides the rate
 * banner and button waves, and starts a countdown whose finish callback reverts them. The two
 * point-up flags are shared state read by updatePointUpRate to pick the combined banner, so each
 * change to a flag is followed by a call to it. Taps on the point-up button are forwarded to
 * PointUpAction subscribers.
 */
using Donuts;
using Donuts.Common;
using Donuts.Network;
using Donuts.Tracking;
using NetworkModel;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// PerforMatchTopBonus
/// パーフォーマンスマッチトップの賞与表示マネージャー
/// </summary>
public class PerforMatchTopBonus : MonoBehaviour
{
	const float AnimationTime = 0.5f;		//アニメーションの時間（秒）

	[SerializeField] Image atkUpRate;					//観客補正の倍率表示用のImage
	[SerializeField] Image pointUpRate;					//ポイントアップ倍率バナー用のImage
	[SerializeField] Image audienceWord;				//観客補正の文言用のImage
	[SerializeField] Image pointUpWord;					//ポイントアップ補正補助テキスト用のImage
	[SerializeField] Image item;						//ポイントアップアイテム限定補助テキスト用のImage
	/// <summary>
	/// Indexed by StatusIndex, so this array and the two below each need at least two entries.
	/// </summary>
	[SerializeField] Sprite[] audienceSprites;			//観客補正用のスプライト配列。0:補正無し 1:補正あり
	[SerializeField] Sprite[] pointUpSprites;			//ポイントアップ補正用のスプライト配列。0:補正無し 1:補正あり
	[SerializeField] Sprite[] itemSprites;				//ポイントアップアイテム限定用のスプライト配列。0:補正無し 1:補正あり
	[SerializeField] PerforMatchTopBonusTimer audienceTimer;	//観客補正用のタイマー
	[SerializeField] PerforMatchTopBonusTimer pointUpTimer;		//ポイントアップ補正用のタイマー
	[SerializeField] PerforMatchTopBonusTimer itemTimer;		//ポイントアップアイテム限定用のタイマー
	[SerializeField] Button pointUpButton;						//ポイントアップ補正用のボタン
	[SerializeField] Sprite[] pointUpRateSprites;				//ポイントアップ用のバナースプライト配列。0：通常、1：アイテム、2：通常＆アイテム
	[SerializeField] PerforMatchButtonAnimationManager buttonAnimation;	//ポイント補正ボタン用のアニメーション

	TeamBattleTeamStatus teamStatus;	//チームのステータス
	Vector3 atkAnimInitScale;
	Vector3 pointAnimInitScale;
	bool pointUpEventFlg;             //ポイントアップイベントフラグ true｜false
	bool pointUpItemFlg;              //ポイントアップアイテムフラグ true｜false
	/// <summary>
	/// Private backing event: the public accessors below let other scripts subscribe but not raise
	/// it.
	/// </summary>
	event Action pointUpAction;
	public event Action PointUpAction
	{
		add
		{
			pointUpAction += value;
		} 
		remove 
		{
			pointUpAction -= value;
		}
	}
	public PerforMatchButtonAnimationManager ButtonAnimation { get { return buttonAnimation; } }
	public bool PointUpItemFlg { get { return pointUpItemFlg; } }	//ポイントアップアイテムフラグ true｜false

	
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="task">Task.</param>
	/// <param name="res">Res.</param>
	public void Initialize(TaskQueue task, ResTeamBattleMain res)
	{
		teamStatus = res.teamBattleTop.teamBattleTeamStatus;
		TeamBattleUserStatus userStatus = res.teamBattleUserStatus;
		// Seconds left until each boost ends. A zero or negative result means it has already
		// ended, which setImage shows as Off.
		long atk = teamStatus.teamStatusEndTime - Utility.GetUnixTime();
		long point = userStatus.eventStatusEndTime - Utility.GetUnixTime();
		long item = userStatus.itemStatusEndTime - Utility.GetUnixTime();
		pointUpEventFlg = res.teamBattleUserStatus.isPointUpTimeEvent != 0;
		pointUpItemFlg = res.teamBattleUserStatus.isPointUpTimeItem != 0;
		//ポイントボタンアニメーションの初期化 
		buttonAnimation.Initialize();

		// These calls read teamStatus and the flags set above, so they must come after those
		// assignments.
		UpdateScoreTimer(TimerType.Audience,atk);	//観客補正

		UpdateScoreTimer(TimerType.PointUp,point);	//ポイントアップ（イベント）

		UpdateScoreTimer(TimerType.Item,item);	    //ポイントアップ（アイテム限定）

        //ポイントアップ補正ボタン
        pointUpButton.onClick.AddListener(() =>
        {
            // Invoking a delegate with no subscribers would throw, hence the null check.
            if(pointUpAction != null)
            {
                pointUpAction();
            }
		});
		pointUpButton.AddTapSE();
	}


	/// <summary>
	/// タイマーの更新
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="leftTime">Left time.</param>
	public void UpdateScoreTimer(TimerType type, long leftTime)
	{
		// Each case calls StartTimer on its own timer, which stops any running countdown first, so
		// calling again for the same type restarts it with the new time.
		switch (type)
		{
			case TimerType.Audience:
				setImage(audienceWord, leftTime, audienceSprites);
				// atkUpRate and the vertical wave are shown only when the team status is nonzero.
				// teamStatus is set in Initialize, so this case needs Initialize to have run.
				if (teamStatus.teamStatus!=0)
				{
					buttonAnimation.PlayAnimation (PerforMatchButtonAnimationManager.WaveType.Vertical);
					atkUpRate.gameObject.SetActive(true);
				}
				audienceTimer.StartTimer(leftTime, () =>
				{
					audienceWord.sprite = audienceSprites[(int)StatusIndex.Off];
					buttonAnimation.HideAnimation (PerforMatchButtonAnimationManager.WaveType.Vertical);
					atkUpRate.gameObject.SetActive(false);
				});
				break;
			case TimerType.PointUp:
				// The event flag is not derived from leftTime here. It keeps its Initialize value
				// until this timer's finish callback clears it.
				setImage(pointUpWord, leftTime, pointUpSprites);
				updatePointUpRate();
				pointUpTimer.StartTimer(leftTime, () =>
				{
					pointUpEventFlg = false;
					pointUpWord.sprite = pointUpSprites[(int)StatusIndex.Off];
					pointUpRate.gameObject.SetActive(false);
					updatePointUpRate();
				});
				break;
			case TimerType.Item:
				// The item flag follows the time left: for example, leftTime 0 sets it false, and
				// the banner then depends on the event flag alone.
				pointUpItemFlg = leftTime > 0;
				setImage(item, leftTime, itemSprites);
				updatePointUpRate();
				itemTimer.StartTimer(leftTime, () =>
				{
					pointUpItemFlg = false;
					item.sprite = itemSprites[(int)StatusIndex.Off];
					updatePointUpRate();
				});
				break;
		}
	}
	
	
	
	/// <summary>
	/// 残り時間に応じて表示するスプライトを切り替える
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="value">Value.</param>
	/// <param name="statusSprite">Status sprite.</param>
	void setImage(Image target, long value, Sprite[] statusSprite)
	{
		// Example: value 120 picks statusSprite[1] (On), while 0 or -3 picks statusSprite[0]
		// (Off).
		target.sprite = value <= 0 ? statusSprite[(int)StatusIndex.Off] : statusSprite[(int)StatusIndex.On];
	}


	/// <summary>
	/// バナーの補正倍率を更新する
	/// </summary>
	void updatePointUpRate()
	{
		// With neither boost active, the banner and its horizontal wave are hidden and no sprite
		// is chosen.
		if (!pointUpEventFlg && !pointUpItemFlg)
		{
			pointUpRate.gameObject.SetActive(false);
			//バナーのアニメーションを非表示(アイテムフラグも消えたと判断)
            buttonAnimation.HideAnimation (PerforMatchButtonAnimationManager.WaveType.Horizontal);
			return;
		}
		buttonAnimation.PlayAnimation (PerforMatchButtonAnimationManager.WaveType.Horizontal);
		pointUpRate.gameObject.SetActive(true);
		// Banner index: event only uses 0, item only uses 1, both use 2, matching the order of
		// pointUpRateSprites.
		if (pointUpEventFlg && !pointUpItemFlg)
		{
			pointUpRate.sprite = pointUpRateSprites[(int)StatusIndex.Off];
		}
		else if (!pointUpEventFlg && pointUpItemFlg)
		{
			pointUpRate.sprite = pointUpRateSprites[(int)StatusIndex.On];
		}
		else if (pointUpEventFlg && pointUpItemFlg)
		{
			pointUpRate.sprite = pointUpRateSprites[2];
		}
	}


	/// <summary>
	/// Type 表示するスプライトの状態
	/// </summary>
	enum StatusIndex
	{
		/// <summary>
		/// Off and On are 0 and 1, the indexes into each two-sprite array.
		/// </summary>
		Off,
		On
	}


	/// <summary>
	/// Score Timer type.
	/// </summary>
    public enum TimerType
	{
       Audience,//観客補正
		PointUp,//ポイントアップ（イベント）
		Item,//ポイントアップ（アイテム限定）
	}
}
