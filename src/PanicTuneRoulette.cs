/*
 * Plays a slot-style roulette of effect images and then moves on to guest select. Two RawImages
 * scroll down together, and when the lower one passes RouletteHidePoint the two swap roles and the
 * new upper one gets the next texture at RouletteUpPosition. The roulette runs for RouletteTime
 * seconds by stopwatch, or stops early on a tap via Update. Stopping flashes, loads the selected
 * effect image and any selected chart info on a fresh queue, and then stopRouletteTask runs either
 * the new-number animation or a short sound before loading guest select.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Donuts.Common;
using Donuts.Resource;
using Donuts.Sound;
using UnityEngine.UI;

public class PanicTuneRoulette : MonoBehaviour {

    private const int RouletteTime = 3;
    private const int RouletteMoveDistance = -800;
    private const int RouletteHidePoint = -80;
    private const float FlashDuration = 0.3f;

    private readonly Vector3 RouletteUpPosition = new Vector3(0, 97, 0);

    [SerializeField]
    private PanicTunePanel infoPanel;

    [SerializeField]
    private RawImage up;

    [SerializeField]
    private RawImage down;

    [SerializeField]
    private Image flashImage;

    [SerializeField]
    private SsSprite newNumberAnime;

    private NetworkModel.ResNextNumberRouletteSelect res;

    private List<Texture> panicTuneTextures;

    private int currentIndex;
    private System.Diagnostics.Stopwatch stopwatch;

    public Action OnLoadNextError;

    public void Initialize(TaskQueue queue, long[] panicTuneIds) {
        //ルーレットに表示させる用のパニチュを取って格納
        panicTuneTextures = new List<Texture>();
        // Textures are added in load-completion order, so the list order can differ from
        // panicTuneIds.
        panicTuneIds.ForEach(id => {
            var fileName = NetworkModel.PanicTune.GetLargeFileName(id);
            queue.EnqueueLoadTexture(fileName, t => panicTuneTextures.Add(t));
        });

        // Runs after every texture load and shows the first texture, leaving currentIndex at 1.
        queue.Enqueue(() => {
            up.texture = panicTuneTextures[currentIndex++];
            up.SetNativeSize();
            queue.Next();
        });

        stopwatch = new System.Diagnostics.Stopwatch();
    }

    public void StartRoulette(NetworkModel.ResNextNumberRouletteSelect res) {
        this.res = res;
        StartCoroutine(roulette());
    }

    private IEnumerator roulette() {
        down.gameObject.SetActive(true);
        stopwatch.Start();
        while (stopwatch.Elapsed.TotalSeconds < RouletteTime) {
            // -800 × deltaTime makes the motion frame-rate independent at 800 units per second
            // downward; at 60 fps that is about 13.3 units per frame.
            var distance = RouletteMoveDistance * Time.deltaTime;
            up.transform.AddLocalPositionY(distance);
            down.transform.AddLocalPositionY(distance);
            if (down.transform.localPosition.y < RouletteHidePoint) {
                // Wraps the index: with 3 textures the sequence runs 1, 2, 0, 1, …
                if (currentIndex == panicTuneTextures.Count) {
                    currentIndex = 0;
                }
                // The image that scrolled off becomes the new upper one, gets the next texture and
                // moves back to y = 97, which gives an endless strip from two images.
                var swap = up;
                up = down;
                down = swap;
                up.texture = panicTuneTextures[currentIndex++];
                up.SetNativeSize();
                up.transform.localPosition = RouletteUpPosition;

                SoundManager.Instance.PlaySE(SE.Flick, false);
            }

            yield return null;
        }

        stopRoulette();
    }

    /// <summary>
    /// Called either from the coroutine when time runs out or from Update on a tap. Stopping the
    /// stopwatch makes IsRunning false so Update cannot call this again, and StopAllCoroutines ends
    /// the scroll if a tap stopped it.
    /// </summary>
    private void stopRoulette() {
        flash();
        stopwatch.Stop();
        StopAllCoroutines();
        var queue = new TaskQueue();

        //選択されたチャートがあったら表示用のデータを取得
        if (res.selectedChart != null) {
            infoPanel.SetData(queue, res.selectedChart);
        }

        //選択されたパニチュの表示用のデータを取得
        var fileName = NetworkModel.PanicTune.GetLargeFileName(res.selectedEffect.effectId);
        queue.EnqueueLoadTexture(fileName, t => {
            up.texture = t;
            up.SetNativeSize();
        });

        queue.Enqueue(stopRouletteTask);

        queue.Start();
    }

    private void flash() {
        flashImage.gameObject.SetActive(true);
        var fadeConfig = new CanvasRendererFadeConfig(1f, 0f, FlashDuration, flashImage);
        flashImage.canvasRenderer.FadeAlpha(fadeConfig);
    }

    private void Update() {
        // stopwatch is null until Initialize, and IsRunning is true only while the roulette plays,
        // so taps at other times are ignored.
        if (Input.GetMouseButtonDown(0) && stopwatch != null && stopwatch.IsRunning) {
            stopRoulette();
        }
    }

    /// <summary>
    /// ルーレットストップ後の処理
    /// </summary>
    private void stopRouletteTask() {
        up.transform.localPosition = Vector3.zero;
        down.gameObject.SetActive(false);
        // Uses the handler the scene manager subscribed, so an aborted load of guest select goes
        // through its error path.
        SceneManager.Instance.OnAbortLoad += OnLoadNextError;

        //新曲決定時
        if (res.selectedChart != null) {
            //アニメーションとBGMをならす
            const SE se = SE.TitleBack;
            SoundManager.Instance.StopBGM();
            SoundManager.Instance.PlaySE(se, false);
            newNumberAnime.gameObject.SetActive(true);
            // Once the animation finishes, the chosen chart's BGM starts and guest select loads
            // 1.5 seconds later.
            newNumberAnime.AnimationFinished = _ => {
                res.selectedChart.PlayBGM();
                StartCoroutine(GameUtility.WaitSeconds(() => {
                    SceneManager.Instance.LoadScene(Scene.GuestSelect);
                }, 1.5f));
            };
            //フレームに合わせてSEを鳴らす
            newNumberAnime.AddFrameEvent(30, () => SoundManager.Instance.PlaySE(se, false));
            newNumberAnime.AddFrameEvent(60, () => SoundManager.Instance.PlaySE(se, false));
        } else {

            //パニチュ効果が当たった時
            SoundManager.Instance.PlaySE(SE.ScoutRecover, false);

            StartCoroutine(GameUtility.WaitSeconds(() => {
                SceneManager.Instance.LoadScene(Scene.GuestSelect);
            }, 1f));
        }
    }
}
