/*
 * Plays the rare boss intro. The frame scales open, then a looping sound and the mark fades run
 * for two seconds. Next the title and description fade in with the boss BGM, and two seconds later
 * the frame slides off to the left and the callback fires. The steps chain through iTween
 * oncomplete messages and timed coroutines.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// レアボス演出スクリプト
/// </summary>
public class PvpRareBossEffect : MonoBehaviour
{
	[SerializeField]
	private GameObject baseFrame;
	[SerializeField]
	private Image title;
	[SerializeField]
	private Image description;
	[SerializeField]
	private Image pleaseWait;
	[SerializeField]
	private Image mark;

	private System.Action onFinish;

	// アニメーション速度
	private const float AnimationSpeed = 0.1f;
	// フェードアニメーション時間
	private const float FadeDuration = 0.3f;
	// フェード終了時位置
	private const int MoveAmount = 568;
	// 表示時間
	private const int AnimationTime = 2;
	// SE間隔
	private const float SELoopTime = 1.0f;

	/// <summary>
	/// Both values are 2 seconds.
	/// </summary>
	private enum WaitTime
	{
		MarkOnly = AnimationTime,
		FullAppear = AnimationTime,
	}

	public void Play(System.Action callback)
	{
		// Zero-duration fades hide the title and description at once, so the later fade-in from 0
		// is visible.
		this.title.CrossFadeAlpha(0, 0, false);
		this.description.CrossFadeAlpha(0, 0, false);
		this.onFinish = callback;
		SoundManager.Instance.StopBGM();
		this.gameObject.SetActive(true);
		
		// iTween calls finishBaseScale by name on this GameObject, so renaming that method breaks
		// the chain.
		iTween.ScaleTo(
			this.baseFrame,
			iTween.Hash("y", 1,
			            "time", AnimationSpeed,
			            "easetype", iTween.EaseType.easeOutExpo,
			            "oncomplete", "finishBaseScale",
			            "oncompletetarget", this.gameObject)
		);
	}

	private void finishBaseScale()
	{
		this.mark.enabled = true;
		StartCoroutine(playSE());
		this.mark.GetComponent<UIFader>().StartFade();
		this.pleaseWait.GetComponent<UIFader>().StartFade();

		StartCoroutine(GameUtility.WaitSeconds(()=> {
			this.title.gameObject.SetActive(true);
			this.description.gameObject.SetActive(true);
			this.pleaseWait.enabled = true;
			this.title.CrossFadeAlpha(1, FadeDuration, false);
			this.description.CrossFadeAlpha(1, FadeDuration, false);
			// Stops the looping SE coroutine. afterShowDescription must start after this line, or
			// its wait would be stopped too.
			StopAllCoroutines();
			SoundManager.Instance.PlayBGM(BgmID.PvPRareBoss);
			this.afterShowDescription();
		}, (float)WaitTime.FullAppear));
	}

	private void afterShowDescription()
	{
		StartCoroutine(GameUtility.WaitSeconds(()=> {
			// Slides the frame 568 units left over 2 seconds, then moveEnd runs the callback given
			// to Play.
			iTween.MoveAdd(
				this.baseFrame,
				iTween.Hash("x", -MoveAmount,
				            "time", AnimationTime,
				            "easetype", iTween.EaseType.easeInOutExpo,
				            "oncomplete", "moveEnd",
				            "oncompletetarget", this.gameObject)
			);
		}, (float)AnimationTime));
	}

	private void moveEnd()
	{
		this.onFinish();
	}

	private IEnumerator playSE()
	{
		while (true)
		{
			SoundManager.Instance.PlaySE(SE.TitleBack, true);
			yield return new WaitForSeconds(SELoopTime);
		}
	}
}
