/*
 * Runs the next-number live roulette scene. Start reads the CP consume rate from the scene load
 * parameter and the chart from the session. A new-song chart skips the roulette: the select
 * request is sent at once, an empty PanicTune is stored, and the scene redirects to guest select.
 * Any other chart fetches the roulette data, and initialize sets up the panel, the gauges and the
 * roulette on the shared initTask. The start button then sends the select request and plays the
 * roulette. The selected chart and effect go into the session and the session ID into
 * LiveStagePlayStatus for the following scenes.
 */
using UnityEngine;
using Donuts;
using Donuts.Common;
using Donuts.Master;
using Donuts.Network;
using UnityEngine.UI;
using System;

public class NextNumberLivePanicTuneManager : SceneBase {

    const float FadeDuration = 0.3f;

    [SerializeField]
    private PanicTunePanel panicTunePanel;

    [SerializeField]
    private SynchroGauge synchroGauge;

    [SerializeField]
    private NextNumberLiveCpGauge cpGauge;

    [SerializeField]
    private PanicTuneRoulette roulette;

    [SerializeField]
    private Image grayImage;

    [SerializeField]
    private Button startButton;

    [SerializeField]
    private NewReturner returner;

    private NetworkModel.Chart chart;

    private PanicTuneLoadParameter param;

    private NetworkModel.ResNextNumberRoulette res;

    protected override bool hasBackBtn {
        get {
            return false;
        }
    }

    protected override bool hasMyPageBtn {
        get {
            return false;
        }
    }

    protected override bool hasTriangles {
        get { return false; }
    }

    /// <summary>
    /// res is assigned only in initialize, so reading this before the scene request succeeds
    /// dereferences null.
    /// </summary>
    protected override string backgroundByFileName {
        get {
            return res.eventInfo.backGroundName;
        }
    }

    protected override BgmID bgm {
        get {
            return BgmID.None;
        }
    }

    void Start() {
        param = SceneManager.Instance.LoadParameter as PanicTuneLoadParameter;
        chart = Player.Instance.GetSession<NetworkModel.Chart>(SessionKey.LiveStageChart);

        //新曲ならチャート決定
        if (chart.Category == ChartCategory.NewSong) {
            // The chart field was just set above, but makeRouletteRequest reads the session chart
            // again itself.
            var rouletteRequest = makeRouletteRequest(param.CpConsumeRate);
            rouletteRequest.OnSuccess += rouletteRes => {
                Player.Instance.SetSession(SessionKey.LiveStagePanicTune, new NetworkModel.PanicTune());

                //取得したセッションIDをリクエストで送信できるように一旦保存
                var session = new LiveStagePlayStatus(rouletteRes.sessionId);
                session.Save();

                SceneManager.Instance.Redirect(Scene.GuestSelect);
                // Registered after the redirect so that an aborted load of the next scene goes
                // through the popup-then-reload path in onLoadNextError.
                SceneManager.Instance.OnAbortLoad += onLoadNextError;
                InputBlocker.Instance.Block();
            };
            rouletteRequest.OnError += _ => onLoadError();
            rouletteRequest.OnGotoDownload += onLoadError;
            StartCoroutine(rouletteRequest.Connect());
        } else {
            //チャートが確定してたらルーレットを表示する
            var request = makeSceneRequest<NetworkModel.ResNextNumberRoulette>();
            request.OnSuccess += initialize;
            StartCoroutine(request.Connect());
        }
    }

    private void initialize(NetworkModel.ResNextNumberRoulette res) {
        this.res = res;

        // All four components enqueue their loads on the same initTask, and startTask at the end
        // of this method runs them once everything is queued.
        panicTunePanel.SetData(initTask, chart, param.CpConsumeRate);
        synchroGauge.SetData(initTask, res.userEventStatus, true);
        cpGauge.Initialize(initTask, res.userEventStatus, res.eventInfo);
        roulette.Initialize(initTask, res.effectList);
        roulette.OnLoadNextError += onLoadNextError;

        startButton.AddTapSE();
        startButton.onClick.AddListener(() => {
            var request = makeRouletteRequest(param.CpConsumeRate);
            // On success the CP display is updated, the start button is hidden and a gray overlay
            // fades in from alpha 0 to 1 over FadeDuration before the roulette runs.
            request.OnSuccess += rouletteRes => {
                Player.Instance.EventCP.UpdateForNextNumber(rouletteRes.eventCp);
                startButton.gameObject.SetActive(false);
                returner.ToggleBackButton();
                grayImage.gameObject.SetActive(true);
                var fadeConfig = new CanvasRendererFadeConfig(0f, 1f, FadeDuration, grayImage);
                grayImage.canvasRenderer.FadeAlpha(fadeConfig);

                var task = new TaskQueue();

                //選ばれたチャートのジャケットを読み込んでセッションに保存
                if (rouletteRes.selectedChart != null) {
                    task.EnqueueLoadTexture(rouletteRes.selectedChart.GetJacketName(), _ => { });
                    Player.Instance.SetSession(SessionKey.LiveStageChart, rouletteRes.selectedChart);
                }
                //選ばれたEffectをセッションに保存
                Player.Instance.SetSession(SessionKey.LiveStagePanicTune, rouletteRes.selectedEffect);

                //取得したセッションIDをリクエストで送信できるように一旦保存
                var session = new LiveStagePlayStatus(rouletteRes.sessionId);
                session.Save();

                // Queued after the jacket load, so the roulette starts only once that texture task
                // has finished; task.Next advances the queue.
                task.Enqueue(() => {
                    roulette.StartRoulette(rouletteRes);
                    task.Next();
                });

                task.Start();
            };
            StartCoroutine(request.Connect());
        });

        startTask(null);
    }

    /// <summary>
    /// Re-reads the chart from the session and overwrites the chart field, then sends chartId and
    /// cpConsumeRate as string parameters.
    /// </summary>
    public Request<NetworkModel.ResNextNumberRouletteSelect> makeRouletteRequest(int cpConsumeRate) {
        chart = Player.Instance.GetSession<NetworkModel.Chart>(SessionKey.LiveStageChart);

        var request = ApiClient.Instance.MakeRequest<NetworkModel.ResNextNumberRouletteSelect>(
            new StringParam<long>("chartId", chart.chartId),
            new StringParam<long>("cpConsumeRate", (long)cpConsumeRate));

        return request;
    }

    /// <summary>
    /// Once a popup is found after a one-frame wait, closing it loads the loading scene. Before
    /// that, the handler registers itself on OnAbortLoad again, so a further abort is handled the
    /// same way.
    /// </summary>
    private void onLoadNextError() {
        //ロード途中で失敗したらロード画面へリダイレクト
        Action reconnect = () => {
            SceneManager.Instance.OnAbortLoad += onLoadNextError;
            SceneManager.Instance.LoadScene(SceneManager.Instance.LoadingScene);
        };

        StartCoroutine(GameUtility.WaitFrame(() => {
            var popup = FindObjectOfType<SimplePopup>();
            popup.OnClose += reconnect;
        }));
    }
}

/// <summary>
/// Carries the CP consume rate from the scene that opens the roulette scene into Start.
/// </summary>
public class PanicTuneLoadParameter : ISceneLoadParameter {

    public PanicTuneLoadParameter(int cpConsumeRate) {
        CpConsumeRate = cpConsumeRate;
    }

    public int CpConsumeRate { get; private set; }
}
