/*
 * Records a round of five shot results as marks and reports each result to the main manager. After
 * the round is judged, it plays the window effects and the reset tween. SetHitCount fills the
 * marks left to right using hitIndex. After the fifth mark it calls manager.JudgmentHitCount;
 * before that it calls manager.ShowNextMark. The tween's finish callback, registered in Start,
 * first plays the tween in reverse, clears the marks and counters, raises OnResetEnd and removes
 * the gray material; on the second finish it returns to idle.
 */
using System;
using Donuts.Common;
using uTools;
using UnityEngine;
using UnityEngine.UI;

public class PrivateLessonGame03HitCountManager : MonoBehaviour
{
	/// <summary>ステータス</summary>
	private enum Status
	{
		/// <summary>未判定</summary>
		None = 0,
		/// <summary>撮れた</summary>
		Hit,
		/// <summary>失敗</summary>
		Fail,
	}
	/// <summary>Windowのtween用ステータス</summary>
	private enum WindowTweenMode
	{
		/// <summary>演出無し</summary>
		Idle = 0,
		/// <summary>リセット始まり</summary>
		ResetOut,
		/// <summary>リセット終わり</summary>
		ResetIn,
	}
	/// <summary>最大印の数</summary>
	private const int HitMarkNum = 5;

	#region SerializedField
	/// <summary>判定印表示用</summary>
	[SerializeField] private Image[] hitMarks;
	/// <summary>判定印の状態変化用画像データ</summary>
	[SerializeField] private Sprite[] hitMarkSprites;
	/// <summary>撮影成功時のエフェクト</summary>
	[SerializeField] private ParticleSystem MarkSuccessEffect;
	/// <summary>撮影ウインドウ画面エフェクト</summary>
	[SerializeField]	private ParticleSystem PanelEffect;
	/// <summary>ウィンドウ画面のイメージ</summary>
	[SerializeField]	private Image windowPanel;
	/// <summary>ウィンドウ画面のtween</summary>
	[SerializeField] private uTools.uTweenScale tweenWindow;
	/// <summary>ウィンドウ画面用グレーマテリアル</summary>
	[SerializeField] private Material grayMaterial;
	/// <summary>メインマネージャー</summary>
	[SerializeField]	private PrivateLessonGame03Manager manager;
	#endregion

	/// <summary>リセット終了イベント</summary>
	public event Action OnResetEnd;
	/// <summary>撮れた数</summary>
	public int HitCount { get; private set; }
	/// <summary>判定印インデックス</summary>
	int hitIndex = 0;

	/// <summary>ウィンドウのtweenモード</summary>
	private WindowTweenMode windowTweenMode = WindowTweenMode.Idle;

	/// <summary>初期化</summary>
	void Start()
	{
		tweenWindow.onFinished.AddListener(tweenEndWindowCallBack);
	}
	/// <summary>リセット</summary>
	public void Reset()
	{
		for (int i = 0; i < HitMarkNum; i++)
		{
			// Sprite index 0 (Status.None) is the blank mark. The loop touches HitMarkNum marks,
			// so hitMarks needs at least five entries.
			hitMarks[i].sprite = hitMarkSprites[(int)Status.None];
			hitMarks[i].SetNativeSize();
		}
		hitIndex = 0;
		HitCount = 0;
	}
	/// <summary>ヒットしているか判定</summary>
	public void SetHitCount(bool hit)
	{
		Status status;
		if (hit)
		{
			HitCount++;
			status = Status.Hit;
			// The success particle is moved onto the current mark before it plays, so it appears
			// over the mark just filled.
			MarkSuccessEffect.transform.localPosition = hitMarks[hitIndex].transform.localPosition;
			MarkSuccessEffect.Play();
		}
		else
		{
			status = Status.Fail;
		}
		// The Status value indexes hitMarkSprites, so the sprite order must match None, Hit, Fail.
		hitMarks[hitIndex].sprite = hitMarkSprites[(int)status];
		hitMarks[hitIndex].SetNativeSize();
		hitIndex++;
		// Example: on the fifth call hitIndex becomes 5, so the round goes to judgment instead of
		// requesting another mark. hitIndex stays at 5 until Reset.
		if (hitIndex >= HitMarkNum)
		{
			manager.JudgmentHitCount();
			return;
		}
		manager.ShowNextMark();
	}
	/// <summary>写真撮れた演出</summary>
	public void OnSuccess()
	{
		PanelEffect.Play();
	}
	/// <summary>写真失敗の演出</summary>
	public void OnFailed()
	{
		windowPanel.material = grayMaterial;
	}
	/// <summary>リセット演出開始</summary>
	public void OnReset()
	{
		tweenWindow.Play(PlayDirection.Forward);
		windowTweenMode = WindowTweenMode.ResetOut;
	}
	/// <summary>tween終了時のコールバック関数</summary>
	private void tweenEndWindowCallBack()
	{
		switch (windowTweenMode)
		{
			case WindowTweenMode.ResetOut:
				// The forward tween has finished. The reverse tween starts, and the marks are
				// cleared while it runs. Listeners are then told so the next mark can be shown.
				windowTweenMode = WindowTweenMode.ResetIn;
				tweenWindow.Play(PlayDirection.Reverse);
				Reset();
				OnResetEnd();
				windowPanel.material = null;
				break;
			case WindowTweenMode.ResetIn:
				windowTweenMode = WindowTweenMode.Idle;
				break;
		}
	}
}
