/*
 * Drives the pre-live screen of a PvP match. It loads the backgrounds, fills in the player's panel
 * and the rival's panel, and starts a countdown. Pressing ready or running out of time both lead
 * to connectLiveStart. That method sends the chosen star count and any recovery items used,
 * through the waiting manager. When the request succeeds, the VS logo plays, and after it finishes
 * the live-stage session values are stored and the live-stage scene is loaded. The preparation
 * response taken from the scene's load parameter in Start feeds everything else, including the
 * session id, the star counts, the rival data and the time limit.
 */
using Donuts.Network;
using NetworkModel;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PvpPreLiveManager : SceneBase
{
    [SerializeField]
    private RawImage bg;
    [SerializeField]
    private RawImage bgCover;
    [SerializeField]
    private PreLiveReadyPanel readyPanel;
    [SerializeField]
    private PvpPrePanel mePanel;
    [SerializeField]
    private PvpPrePanel enemyPanel;
    [SerializeField]
    private PvpWaitingManager waitingManager;
    [SerializeField]
    private PvpTimer sceneTimer;
    [SerializeField]
    private PvpPreLiveVsPanel vsLogo;

    private ResPvpLivePreparation data;

    protected override bool isOldDesign
    {
        get  { return false; }
    }
    protected override BgmID bgm { get { return BgmID.None; } }

    // Use this for initialization
    void Start()
    {
        // The preparation response is stored, and its session id is saved before initialize reads
        // data.
        var param = SceneManager.Instance.LoadParameter as PvpPrepareLoadParameter;
        if(param != null)
        {
            data = param.ResPvpLivePreparation;
            Player.Instance.SetSession(SessionKey.PvpSessionId, param.ResPvpLivePreparation.SessionId);
        }
        initialize();

    }

    private void initialize()
    {
        var eventStatus = Player.Instance.GetSession<UserPvPEventStatus>(SessionKey.PvpUserEventStatus, null, false);

        // The background file name includes the difficulty of the stage chart stored in the
        // session, so there is one base image per difficulty.
        initTask.EnqueueLoadTexture("pvp_live_3_base_" + Player.Instance.GetSession<Chart>(SessionKey.LiveStageChart, null, false).Master.Difficulty + ".jpg", tex =>
        {
            bg.texture = tex;
        });
        initTask.EnqueueLoadTexture("pvp_live_3_bg.png", tex =>
        {
            bgCover.texture = tex;
        });

        var leaderId = Player.Instance.GetSession<UserUnit>(SessionKey.LiveStageUnit, null, false).GetLeader().UserCard.cardId;
        vsLogo.Initialize(leaderId);
        // This is one of the two entry points to connectLiveStart. The other is the timer below,
        // which calls it when data.timeLimit runs out.
        readyPanel.Initialize(() =>
        {
            SoundManager.Instance.PlaySE(SE.ButtonTap);
            connectLiveStart();
        });

        mePanel.Initialize(initTask, eventStatus, data.userPvpEventStarStatus.eventStar);
        enemyPanel.Initialize(initTask, data.rivalPvpEventStatus);
        sceneTimer.Initialize();
        sceneTimer.StartTimer((int)data.timeLimit, connectLiveStart);

        waitingManager.Initialize();
        // Runs only after the start request succeeds. The scene does not change until the VS logo
        // animation calls back.
        waitingManager.OnSuccess += (res) =>
        {
            waitingManager.gameObject.SetActive(false);
            vsLogo.Play(() =>
            {
                SoundManager.Instance.StopBGM();
                var param = (ResLiveStageStart)res;
                Player.Instance.SetSession(SessionKey.LiveStagePointName, MessageManager.GetMessage(MessageID.Holollium));
                Player.Instance.SetSession(SessionKey.LiveStagePanicTune, new PanicTune());
                var plStatus = new LiveStagePlayStatus(param, false);
                var loadParam = new LiveStageLoadParameter(param, LiveType.Pvp);
                SceneManager.Instance.LoadScene(Scene.LiveStage, loadParam);
            });
        };

        // Runs after the queued texture loads. The ready panel appears only after the rival
        // panel's show animation ends.
        startTask(() =>
        {
            if(data.rivalPvpEventStatus.rivalType == (int)RivalType.RareBoss)
            {
                SoundManager.Instance.PlayBGM(BgmID.PvPRareBoss);
            }
            
            mePanel.ShowAnimation();
            enemyPanel.ShowAnimation(() =>
            {
                readyPanel.gameObject.SetActive(true);
                readyPanel.PlayFade();
            });
        });
    }

    private void connectLiveStart()
    {
        // The timer is stopped and the ready panel is hidden first, because either of them can be
        // what called this method.
        sceneTimer.StopTimer();
        sceneTimer.gameObject.SetActive(false);
        readyPanel.gameObject.SetActive(false);
        var hololliumPanel = mePanel.HololliumPanel;
        // The star count and the item usage are copied now, so the request below sends the values
        // from the moment of pressing ready or timing out.
        int useStarNum = hololliumPanel.UseStarNum;
        List<long> useItemKeys = hololliumPanel.UseItemDic.Keys.ToList();
        List<int> useItemCounts = hololliumPanel.UseItemDic.Values.ToList();

        waitingManager.Connect<ResPvpLiveStart>(() =>
        {
            var param = new DefaultParam();
            param.AddParam(new StringParam<long>("SessionId", data.SessionId));
            param.AddParam(new StringParam<long>("useNumEventStar", useStarNum));
            // The two item lists are added only when at least one item was used. The server pairs
            // itemIdList and useNumRecoveryItemList by position.
            if (useItemKeys.Count != 0)
            {
                param.AddParam(new ListParam<long>("itemIdList", useItemKeys));
                param.AddParam(new ListParam<int>("useNumRecoveryItemList", useItemCounts));
            }

            return param;
        }, (res) => {
            Player.Instance.EventCP.UpdateForPvp(res.eventCp);
        });
    }
}
