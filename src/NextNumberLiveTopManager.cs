/*
 * Builds the event top scene. Start requests the scene data, and initialize, the success handler,
 * fills every panel from the response. The stored response also supplies the background file name,
 * so that property is only usable after initialize has run. Textures and sub-panels load through
 * initTask. A separate TaskQueue then shows the rule popup and the live point popups one after
 * another, each advancing only when the previous one closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;
using Donuts;
using Donuts.Common;
using Donuts.Network;

public class NextNumberLiveTopManager : SceneBase
{

    [SerializeField]
    RawImage jacket;

    [SerializeField]
    RawImage closeImage;

    [SerializeField]
    Button myPageButton;

    [SerializeField]
    Button shopButton;

    [SerializeField]
    Button startButton;

    [SerializeField]
    NextNumberLiveRewardPanel rewardPanel;

    [SerializeField]
    EventDeadlineTimer eventTimer;

    [SerializeField]
    SynchroGauge synchroGauge;

    [SerializeField]
    NextNumberLiveCpGauge cpGauge;

    [SerializeField]
    EventSideMenu sideMenu;

    ResNextNumberLiveTop res;

    protected override bool hasBackBtn
    {
        get
        {
            return false;
        }
    }

    protected override bool hasMyPageBtn
    {
        get
        {
            return false;
        }
    }

    protected override bool hasTriangles
    {
        get
        {
            return false;
        }
    }

    protected override string backgroundByFileName
    {
        get
        {
            // Reads res, which is null until initialize stores the response.
            return res.eventInfo.backGroundName;
        }
    }

    protected override BgmID bgm { get { return BgmID.NextNumberLiveOffVocal; } }

    void Start()
    {
        var request = makeSceneRequest<ResNextNumberLiveTop>();
        request.OnSuccess += initialize;
        StartCoroutine(request.Connect());
    }

    void initialize(ResNextNumberLiveTop res)
    {
        // Stored first, because backgroundByFileName depends on it.
        this.res = res;

        var eventInfo = res.eventInfo;
        var eventStatus = res.userEventStatus;

        // Updated before cpGauge.Initialize, which reads the remaining recovery time from
        // Player.Instance.
        Player.Instance.EventCP.UpdateForNextNumber(eventStatus.eventCp, eventInfo);
        
        //ジャケット
        initTask.EnqueueLoadTexture(eventInfo.eventTopImageName, t =>
        {
            jacket.texture = t;
        });

        //左下
        myPageButton.AddTapSE();
        myPageButton.onClick.AddListener(() =>
        {
            SceneManager.Instance.LoadScene(Scene.MyPage);
        });

        //右下
        shopButton.AddTapSE();
        shopButton.onClick.AddListener(goShop);
        // An ended event shows the closed badge and hides the start button and the deadline timer.
        // Both are hidden inside the texture callback, so they stay visible until that texture has
        // loaded.
        if (eventInfo.eventStatus == NetworkModel.EventStatus.END)
        {
            //閉催中
            initTask.EnqueueLoadTexture("pvp_live_1_event_closed_circle.png", t =>
            {
                closeImage.texture = t;
                closeImage.SetNativeSize();
                closeImage.gameObject.SetActive(true);

                startButton.gameObject.SetActive(false);
                eventTimer.gameObject.SetActive(false);
            });
        }
        else
        {
            startButton.AddTapSE();
            startButton.onClick.AddListener(() =>
            {
                var selector = LiveStageSongSelectStatus.Load();
                // Switches the saved song select category to Macaroon before the scene change, so
                // song select opens on that category.
                if (selector.Category != (int)ChartCategory.Macaroon)
                {
                    LiveStageSongSelectStatus.UpdateCategory(ChartCategory.Macaroon);
                }
                SceneManager.Instance.LoadScene(Scene.SongSelect);
            });
        }

        rewardPanel.Initialize(eventStatus);

        //定時間
        var seconds = eventInfo.endTime - Utility.GetUnixTime();
        eventTimer.Initialize(ImageString.Type.PvpTopTimer);
        eventTimer.UpdateImageString(seconds);

        //シンクロゲージ
        synchroGauge.SetData(initTask, eventStatus, true);
        synchroGauge.Fade();

        //ＣＰゲージ
        cpGauge.Initialize(initTask, eventStatus, res.eventInfo);

        //サイドメニュー
        sideMenu.Initialize(eventInfo.rewardUrl, eventInfo.rankingUrl, eventInfo.numRule);
        if (res.isGachaReady)
        {
            sideMenu.AddGacha(0);
        }

        var showTask = new TaskQueue();
        if (eventStatus.isShowRule)
        {
            // The rule popup's OnClose advances the queue.
            showTask.Enqueue(() =>
            {
                sideMenu.OpenRule((int)eventStatus.initialRulePage);
                sideMenu.RulePopup.OnClose += showTask.Next;
            });
            // The following step unsubscribes that handler before advancing, so a later close of
            // the rule popup does not advance the queue again.
            showTask.Enqueue(() =>
            {
                sideMenu.RulePopup.OnClose -= showTask.Next;
                showTask.Next();
            });
        }
        if (res.livePointPopupList != null)
        {
            foreach (var data in res.livePointPopupList)
            {
                // One queued step for each entry; each popup advances the queue when it closes, so
                // the popups appear strictly in list order.
                showTask.Enqueue(() =>
                {
                    BasePopUp<GiveLivePointPopup>.CreateInstance(popup =>
                    {
                        var manager = popup.GetComponentInChildren<GiveLivePointPopupManager>();
                        manager.Initialize(data, eventInfo.livePointName);
                        popup.OnClose += showTask.Next;
                        popup.Show();
                    });
                });
            }
        }

        // The popup sequence is handed to startTask instead of being started directly.
        startTask(showTask.Start);
    }

    void goShop()
    {
        var param = new ShopLoadParameter(ItemCategory.EventItem);
        SceneManager.Instance.LoadScene(Scene.Shop, param);
    }
}
