/*
 * Drives the calibration intro popup: it loads the calibration chart, loops a short demo of the
 * first note with a tap animation, and starts the calibration live stage on request. SetData wires
 * the buttons, queues the config and chart loads followed by onLoadFinish, and hooks the demo
 * coroutine to the popup's OnShow. The chart callback fills chartData and firstNoteHitTime, which
 * updateTapAnimation reads, and the frame event on tapButton undoes each tap pose using
 * handDefaultLocalPos.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System;
using Donuts;
using Donuts.Network;
using NetworkModel;
using Donuts.Model;
using Donuts.Component;

/// <summary>
/// キャリブレーションの箇所
/// </summary>
public class CalibrationInfo : MonoBehaviour
{
    /// <summary>
    /// タップアニメーションの長さ
    /// </summary>
    private const int TapAnimationDuration = 10;

    /// <summary>
    /// 注意文
    /// </summary>
    [SerializeField]
    private Text attention;

    /// <summary>
    /// タップボタン
    /// </summary>
    [SerializeField]
    private SsSprite tapButton;

    /// <summary>
    /// 待機中
    /// </summary>
    [SerializeField]
    private SsAnimation buttonDeactive;

    /// <summary>
    /// 指が触れているとき
    /// </summary>
    [SerializeField]
    private SsAnimation buttonActive;

    /// <summary>
    /// 指
    /// </summary>
    [SerializeField]
    private Image hand;

    /// <summary>
    /// 指画像
    /// </summary>
    [SerializeField]
    private Sprite[] handSprites;

    /// <summary>
    /// 戻る
    /// </summary>
    [SerializeField]
    private Button closeButton;

    /// <summary>
    /// スタート
    /// </summary>
    [SerializeField]
    private Button startButton;

    /// <summary>
    /// キャリブレーションの時の譜面の情報
    /// </summary>
    private ChartJson chartData;

    /// <summary>
    /// 最初のノーツの判定時間
    /// </summary>
    private float firstNoteHitTime;

    /// <summary>
    /// タップ実行画像のローカル座標
    /// </summary>
    private readonly Vector3 HandTapLocalPos = new Vector3(462, -235, 0);

    /// <summary>
    /// 指の初期ローカル座標
    /// </summary>
    private Vector3 handDefaultLocalPos;

    /// <summary>
    /// キャリブレーションの実装
    /// </summary>
    /// <param name="calibrationValue"></param>
    /// <param name="onStart"></param>
    /// <param name="onLoadFinish"></param>
    /// <param name="onCancel"></param>
    public void SetData(int calibrationValue, Action onStart, Action onLoadFinish, Action onCancel)
    {
        attention.text = MessageManager.GetMessage(MessageID.StartCalibration);
        var popup = GetComponentInParent<CalibrationInfoPopup>();

        closeButton.AddCancelSE();
        closeButton.onClick.AddListener(popup.Hide);

        startButton.AddTapSE();
        startButton.onClick.AddListener(() =>
        {
            popup.OnClose -= popup.Hide;
            // The demo coroutine and BGM are stopped before the scene change so the loop cannot
            // restart the music.
            StopAllCoroutines();
            SoundManager.Instance.StopBGM();
            onStart();

            // calibrationValue travels to the live stage inside the load parameter together with
            // LiveType.Calibration.
            var loadParameter = new LiveStageLoadParameter(LiveType.Calibration, calibrationValue);
            SceneManager.Instance.LoadScene(Scene.LiveStage, loadParameter);
        });

        TaskQueue queue = new TaskQueue();
        ConfigSignature signature = new ConfigSignature(queue);

        signature.EnqueueLoadJson<LiveStageConfig>(() => "LiveStageConfig"); // LiveStageConfig.jsonも裏で読み込んでおかないと、別の機能に影響するとかでうごかなくなります
        // Format "00" pads to two digits; 98 stays "98", so the chart loaded is "M98".
        string musicId = 98.ToString("00");
        signature.EnqueueLoadJson<ChartJson>(() => "M" + musicId, json =>
        {
            chartData = json;
            LevelData data = json.levelList[0];
            data.Initialize(json.bpm);
            var splitedNote = data.noteData.Split(',');
            // The first comma-separated entry has its first character dropped and the rest parsed
            // as an integer, scaled by NoteToTime after Initialize has run with the bpm; an entry
            // "x48" gives 48 * NoteToTime, and a non-numeric remainder makes int.Parse throw.
            string firstNote = splitedNote[0].Substring(1);
            firstNoteHitTime = (int.Parse(firstNote) * data.NoteToTime);
        });
        // onLoadFinish is queued after both JSON loads, so it runs only once chartData and
        // firstNoteHitTime are set.
        queue.Enqueue(onLoadFinish);
        popup.OnShow += () => StartCoroutine(updateTapAnimation());
        popup.OnClose += onCancel;

        // Ten frames into each tap animation the button, hand sprite and hand position return to
        // their idle state.
        tapButton.AddFrameEvent(TapAnimationDuration, () => {
            tapButton.Animation = buttonDeactive;
            hand.sprite = handSprites[0];
            hand.transform.localPosition = handDefaultLocalPos;
        });
        // The frame event reads this field when it fires, so the hand's starting position from the
        // prefab is captured here for it.
        handDefaultLocalPos = hand.transform.localPosition;
        queue.Start();
    }

    /// <summary>
    /// ポップアップ表示時のアニメーション
    /// </summary>
    /// <returns></returns>
    private IEnumerator updateTapAnimation()
    {
        // Playback starts one measure before the first note; a first note at 2.0 with a measure of
        // 0.5 starts the music at 1.5.
        float bgmStartTime = firstNoteHitTime - chartData.levelList[0].MeasureTime;

        // Loops until the coroutine is stopped: each pass replays the lead-in, waits for playback
        // time to pass the first note, shows the tap with its sound, then stops the music and
        // starts again.
        while (true)
        {
            SoundManager.Instance.PlayBGM(chartData.acb, false, bgmStartTime);
            while (SoundManager.Instance.Time <= firstNoteHitTime)
            {
                yield return null;
            }
            tapButton.Animation = buttonActive;
            SoundManager.Instance.PlayLiveTapSE("CalibrationTapSE");
            GameUtility.Replay(tapButton);
            hand.sprite = handSprites[1];
            hand.transform.localPosition = HandTapLocalPos;
            SoundManager.Instance.StopBGM();
        }
    }
}
