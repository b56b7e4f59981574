/*
 * Shows a countdown of the seconds left until a gauge finishes recovering, drawn either with
 * image-font digits or as one uGUI text. Both Initialize overloads prepare the digit fonts and
 * then pass a remaining-seconds value to UpdateRecoveryTime. That method restarts a single timer
 * coroutine, which calls countdown on each tick and OnFinish at the end. When an end timestamp is
 * given, it is kept in recoveryEndTime so that OnEnable can work out the remaining time again
 * after the object was inactive. Callers can hook OnCountdown for each tick and OnFinish for
 * completion.
 */
using System;
using Donuts;
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ライブライバル等で使うゲージ回復タイマーを操作する
/// </summary>
public class EventGaugeRecoveryTimer : MonoBehaviour
{
    /// <summary>
    /// 表記タイプ
    /// </summary>
    private enum NumberType
    {
        /// <summary>イベント内画像フォントを使った表記</summary>
        ImageString = 0,
        /// <summary>UGUIテキストを使った表記</summary>
        Text = 1
    }

    /// <summary>カウント毎に呼び出されるコールバック</summary>
    public Action<long> OnCountdown;
    /// <summary>カウント終了時に呼び出されるコールバック</summary>
    public Action OnFinish;
    /// <summary>表記スタイル</summary>
    [SerializeField]
    private NumberType numberType;
    /// <summary>「時」表記用画像フォント</summary>
    [SerializeField]
    private ImageString hours;
    /// <summary>「分」表記用画像フォント</summary>
    [SerializeField]
    private ImageString minutes;
    /// <summary>「秒」表記用画像フォント</summary>
    [SerializeField]
    private ImageString seconds;
    /// <summary>UGUI表記用テキスト</summary>
    [SerializeField]
    private Text timeText;
    /// <summary>回復にかかる全時間</summary>
    private long recoverySeconds;
    /// <summary>回復が終わる日時</summary>
    private long recoveryEndTime;

    /// <summary>
    /// 回復にかかる全時間と残り時間を指定してタイマーを初期化
    /// </summary>
    /// <param name="recoveryTime">全体の中で残っている値</param>
    /// <param name="recoverySeconds">回復にかかる全時間</param>
    public void Initialize(long recoveryTime, long recoverySeconds)
    {
        this.recoverySeconds = recoverySeconds;
        initialize();
        UpdateRecoveryTime(recoveryTime);
    }

    /// <summary>
    /// 回復が終わる日時からタイマーを初期化
    /// </summary>
    /// <param name="recoveryEndTime">回復が終わる日時</param>
    public void Initialize(long recoveryEndTime)
    {
        initialize();
        this.recoveryEndTime = recoveryEndTime;
        // The remaining time is the end timestamp minus the current Unix time. For example, an end
        // 1000 seconds ahead gives 1000.
        long totalSeconds = recoveryEndTime - Utility.GetUnixTime();
        UpdateRecoveryTime(totalSeconds);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void initialize()
    {
        if (numberType == NumberType.ImageString)
        {
            // The hours font is optional; layouts without it show the total minutes and the
            // seconds only.
            if (hours != null)
            {
                hours.Initialize(ImageString.Type.PvpTopRecover);
            }
            minutes.Initialize(ImageString.Type.PvpTopRecover);
            seconds.Initialize(ImageString.Type.PvpTopRecover);
        }

        // Adds a handler that redraws the display with 0 when the timer finishes, so the last
        // value shown is zero.
        OnFinish += () => countdown(0);
    }

    /// <summary>
    /// 回復が終わる日時を更新する
    /// </summary>
    /// <param name="recoveryEndTime">回復が終わる日時</param>
    public void UpdateRecoveryEndTime(long recoveryEndTime)
    {
        this.recoveryEndTime = recoveryEndTime;
        long totalSeconds = recoveryEndTime - Utility.GetUnixTime();
        UpdateRecoveryTime(totalSeconds);
    }

    /// <summary>
    /// 回復全体の残り時間(秒)を更新する
    /// </summary>
    /// <param name="recoveryTime">回復全体で残っている値</param>
    public void UpdateRecoveryTime(long recoveryTime)
    {
        // A negative remaining time, meaning the end has already passed, is clamped to 0.
        recoveryTime = recoveryTime <= 0 ? 0 : recoveryTime;
        // Any running timer is stopped first so that only one countdown drives the display.
        StopAllCoroutines();
        StartCoroutine(GameUtility.UpdateTimer(recoveryTime, countdown, OnFinish));
    }

    /// <summary>
    /// 1秒毎の処理
    /// </summary>
    /// <param name="recoveryTime">回復全体で残っている値</param>
    private void countdown(long recoveryTime)
    {
        // TimeSpan.Hours wraps at 24. For example, 90061 seconds (1 day, 1 h, 1 min, 1 s) is shown
        // as 01:01:01.
        TimeSpan timeSpan = TimeSpan.FromSeconds(recoveryTime);
        string hoursString = timeSpan.Hours.ToString("D2");
        string minutesString = timeSpan.Minutes.ToString("D2");
        string secondsString = timeSpan.Seconds.ToString("D2");

        // 表示更新
        if (numberType == NumberType.ImageString)
        {
            if (hours != null)
            {
                hours.SetText(hoursString);
                minutes.SetText(minutesString);
            }
            else
            {
                // Without an hours font, all minutes go into the minutes field as three digits.
                // For example, 3725 seconds gives 62 minutes, shown as "062", with seconds "05".
                int totalMinutes = (int)Math.Floor(timeSpan.TotalMinutes);
                minutes.SetText(totalMinutes.ToString("D3"));
            }
            seconds.SetText(secondsString);
        }
        else
        {
            timeText.text = hoursString + ":" + minutesString + ":" + secondsString;
        }

        if (OnCountdown != null)
        {
            OnCountdown(recoveryTime);
        }
    }

    /// <summary>
    /// アクティブ化時にタイマー更新をやり直す
    /// </summary>
    private void OnEnable()
    {
        // A timer that never got an end timestamp has recoveryEndTime 0 and is not restarted here.
        if (recoveryEndTime <= 0) return;

        long totalSeconds = recoveryEndTime - Utility.GetUnixTime();
        // If the end passed while the object was inactive, OnFinish is fired directly instead of
        // starting a zero-length timer.
        if (totalSeconds > 0)
        {
            UpdateRecoveryTime(totalSeconds);
        }
        else if (OnFinish != null)
        {
            OnFinish();
        }
    }
}
