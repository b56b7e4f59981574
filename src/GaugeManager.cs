/*
 * Keeps the player's charisma gauge and recovery countdown up to date on screen. StartUpdate
 * starts a coroutine that reads Player.Instance once a second. When the "current/max" text
 * changes, it scales the gauge bar, writes the text and updates the recovery button and its
 * blinking. The rest-time digits, when present, are refreshed every second. StopUpdate or an app
 * pause stops the coroutine; re-enabling or resuming restarts it only after StartUpdate has run
 * once.
 */
using System;
using System.Collections;
using Donuts;
using Donuts.Common;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プレイヤーのスタミナ・体力ゲージ担当
/// </summary>
public class GaugeManager : MonoBehaviour
{
    /// <summary>
    /// ゲージの種類
    /// </summary>
    public enum Type
    {
        /// <summary>未定義</summary>
        _,
        /// <summary>活力ゲージ</summary>
        Charisma,
        /// <summary>体力ゲージ</summary>
        Event,
    }

    /// <summary>種類</summary>
    [SerializeField]
    private Type type;

    /// <summary>ゲージの中身</summary>
    [SerializeField]
    private GameObject gauge;

    /// <summary>クリック時に発火するボタン</summary>
    [SerializeField]
    private Button button;

    /// <summary>ゲージの背景</summary>
    [SerializeField]
    public Image Base;
    /// <summary>前後差分反映部分</summary>
    [SerializeField]
    public Image Cover;
    /// <summary>ゲージの文字</summary>
    [SerializeField]
    public ImageString Text;

    /// <summary>かいふくまで表記時間</summary>
    [SerializeField]
    private ImageString restHours;
    /// <summary>かいふくまで表記分</summary>
    [SerializeField]
    private ImageString restMinutes;
    /// <summary>かいふくまで表記秒</summary>
    [SerializeField]
    private ImageString restSeconds;

    /// <summary>全体フレームのブリンク処理</summary>
    [SerializeField]
    private AdditiveBlinkerBase frameBlinker;
    /// <summary>アイコンのブリンク処理</summary>
    [SerializeField]
    private AdditiveBlinkerBase iconBlinker;

    /// <summary>全体の初期化が終了したかどうかのフラグ</summary>
    private bool initialized;

    /// <summary>
    /// ブリンク中かどうか判別用
    /// </summary>
    private bool isBlinking;

    /// <summary>
    /// 更新開始(各画面の初期化処理と同期させたい場合は使用)
    /// </summary>
    public void StartUpdate()
    {
        // isBlinking is reset so that the first enabled state starts the blink.
        isBlinking = false;
        StartCoroutine(updateOneSec());
        initialized = true;
    }

    /// <summary>
    /// アップデート停止
    /// </summary>
    public void StopUpdate()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// 1秒毎アクティブにし続ける毎フレームではない
    /// </summary>
    /// <returns>-</returns>
    private IEnumerator updateOneSec()
    {
        Player p = Player.Instance;
        // An empty prev forces the first pass to draw.
        string prev = string.Empty;

        while (true)
        {
            long max = p.UserStatus.maxCharisma;
            // The current value is clamped to 0..max for display. For example, 130 with max 120
            // shows 120/120 and a full bar.
            long param = (long)Mathf.Clamp(p.GetCurrentCharisma(), 0, max);
            // Each number is padded to 3 characters; for example, 45 and 120 give " 45/120".
            string text = string.Format("{0,3}/{1,3}", param, max);

            // Redraws only on change. A max of 0 is skipped, which also avoids dividing by zero in
            // the scale.
            if (prev != text && max != 0)
            {
                gauge.transform.SetLocalScaleX((float)param / max);
                Text.SetText(text);
                prev = text;
                setButton();
            }

            // The rest digits are optional; when restHours exists, restMinutes and restSeconds are
            // used as well.
            if (restHours != null)
            {
                // TimeSpan.Hours wraps at 24, so only the hour part within a day is shown.
                var timeSpan = TimeSpan.FromSeconds(p.GetRestRecoveryTime(Type.Charisma));
                restHours.SetText(timeSpan.Hours.ToString("00"));
                restMinutes.SetText(timeSpan.Minutes.ToString("00"));
                restSeconds.SetText(timeSpan.Seconds.ToString("00"));
            }

            yield return new WaitForSeconds(1F);
        }
    }

    /// <summary>
    /// ボタンをアクティブにしてよいかどうかの判定
    /// </summary>
    private void setButton()
    {
        var param = Player.Instance.GetCurrentCharisma();
        // The button is enabled whenever the current value is not exactly the max.
        var isEnabled = param != Player.Instance.UserStatus.maxCharisma;
        button.enabled = isEnabled;

        // Blinking is handled only when both blinkers are assigned.
        if (frameBlinker != null && iconBlinker != null)
        {
            // isBlinking keeps the blink from restarting on every change while the value stays
            // below max. Both blinkers are stopped before restarting them.
            if (isEnabled && !isBlinking)
            {
                isBlinking = true;
                iconBlinker.StopBlink();
                frameBlinker.StopBlink();
                iconBlinker.StartBlink(1f, 1f);
                frameBlinker.StartBlink(0.25f, 1f);
            }
            else if (!isEnabled)
            {
                isBlinking = false;
                iconBlinker.StopBlink();
                frameBlinker.StopBlink();
            }
        }
    }

    /// <summary>
    /// 回復アイテム選択ポップアップを開く
    /// </summary>
    public void SetStatusShortagePopup()
    {
        // During the tutorial the method returns before playing the sound or opening the popup.
        if (SingletonBase<TutorialManager>.Instance.InTutorial) return;

        SoundManager.Instance.PlaySE(SE.ButtonTap);
        ItemUseListPopup.CreateCpRecoveryItemPopup();
    }

    /// <summary>
    /// 再度アクティベート時に以下を処理
    /// </summary>
    private void OnEnable()
    {
        // Unity stops coroutines when the object is deactivated, so the loop is restarted here
        // once StartUpdate has run.
        if (initialized)
        {
            StartCoroutine(updateOneSec());
        }
    }

    /// <summary>
    /// ポーズ中はアップデート止める
    /// </summary>
    /// <param name="isPause">ポーズかどうか</param>
    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            // The loop is stopped on pause and restarted on resume.
            StopAllCoroutines();
        }
        else if (initialized)
        {
            StartCoroutine(updateOneSec());
        }
    }
}
