/*
 * Loads the event top screen. It requests the top data, then fills the team panel, side menu and
 * event status panel, and queues animations. A JackTopLoadParameter with ForPlayEndAnimation set
 * means the screen was opened to show the event end. In that case, a missing end animation or the
 * out-of-term error sends the player to MyPage instead. playAnimation runs through startTask and
 * chains the round-end, event-end and point-reward popups on one TaskQueue.
 */
using UnityEngine;
using Donuts.Common;
using Donuts.Network;

public class JackTopManager : JackSceneBase
{
    /// <summary>
    /// Error code checked only on end-animation visits, where it redirects to MyPage instead of
    /// showing the default error.
    /// </summary>
    const int OutOfTermErrorCode = 3251;

    [SerializeField]
    JackTopTeamPanel teamPanel;

    [SerializeField]
    EventSideMenu sideMenu;

    [SerializeField]
    JackTopEventStatusPanel eventStatusPanel;

    NetworkModel.ResJackTop data;

    protected override string backgroundByFileName
    {
        // data is assigned in the request's success callback, so this property needs the response
        // first.
        get { return data.backGroundName; }
    }

    protected override BgmID bgm
    {
        get { return BgmID.Jack; }
    }

    TaskQueue animationQueue = new TaskQueue();

    void Start()
    {
        var loadParam = SceneManager.Instance.LoadParameter as JackTopLoadParameter;
        var forPlayEndAnimation = loadParam != null && loadParam.ForPlayEndAnimation;
        var req = makeSceneRequest<NetworkModel.ResJackTop>();

        req.OnSuccess += (NetworkModel.ResJackTop res) =>
        {
            // On an end-animation visit with no end animation in the response, IsFirstShow is
            // called for EventEnd, as in the error path below, and the scene redirects to MyPage
            // without initializing any panel.
            if (forPlayEndAnimation && res.eventEndAnimation == null)
            {
                JackSceneBase.IsFirstShow(FirstShowType.EventEnd);
                SingletonMonoBehaviour<SceneManager>.Instance.Redirect(Scene.MyPage);
                return;
            }
            data = res;
            teamPanel.Initialize(res.jackUserStatus);
            sideMenu.Initialize(res.eventCommonMenu, OpenEventType.Jack);
            eventStatusPanel.Initialize(res);
            startTask(playAnimation);
        };
        
        if (forPlayEndAnimation)
        {
            // The default handler is replaced so that the out-of-term code redirects; every other
            // error is still passed to DefaultError.
            req.OnError -= req.DefaultError;
            req.OnError += (Error e) =>
            {
                if(e.errorCode == OutOfTermErrorCode)
                {
                    JackSceneBase.IsFirstShow(FirstShowType.EventEnd);
                    SceneManager.Instance.Redirect(Scene.MyPage);
                }
                else
                {
                    req.DefaultError(e);
                }
            };
        }
        StartCoroutine(req.Connect());
    }

    void playAnimation()
    {
        // A null jackUserStatus skips all queued animations; only the end time is set, and the
        // rule page opens on its first show.
        if (data.jackUserStatus == null)
        {
            UpdateEndTime(data.endTime);
            if (IsFirstShow(FirstShowType.OpenRule))
            {
                sideMenu.OpenRule(1);
            }
            return;
        }

        data.AddRoundEndAnimationTask(animationQueue, data.jackUserStatus.teamInfo.teamId, transform);

        // The end animation is queued only when the response has one and this is its first show.
        // It blocks input and gets animationQueue.Next so the point reward popups follow it.
        if (data.eventEndAnimation != null && IsFirstShow(FirstShowType.EventEnd))
        {
            animationQueue.Enqueue(() =>
            {
                InputBlocker.Instance.Block();
                ResourceManager.Instance.InstantiatePrefab("Jack/EventEnd", (JackEventEndAnimation obj) =>
                {
                    obj.transform.SetParent(transform);
                    obj.Play(data, animationQueue.Next);
                });
            });
        }

        data.AddEventPointRewardPopupTask(animationQueue);

        animationQueue.Start();
    }
}

public class JackTopLoadParameter : ISceneLoadParameter
{
    public bool ForPlayEndAnimation { get; private set; }
    public JackTopLoadParameter(bool forPlayEndAnimation)
    {
        ForPlayEndAnimation = forPlayEndAnimation;
    }
}
