/*
 * Runs the ING home scene: Start requests the home data, and initialize wires each panel and
 * button from the response, with children queuing their texture loads on the shared initTask. When
 * startTask runs its callback, the side panel is hidden. An optional transition animation then
 * plays over the my page screenshot, and doCallbackAfterShowScene reveals the side panel and
 * stickies before chaining a first-view check, an optional ticket popup and the slot release
 * popup. The terminal button makes the reverse trip: it captures the screen, plays an animation
 * over it with input blocked, and only then loads my page.
 */
using Donuts;
using Donuts.Common;
using Donuts.Network;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using NetworkModel;

public class IngHomeManager : IngSceneBase
{
    [SerializeField]
    RawImage myPageScreenImage;

    [SerializeField]
    AnimationCallback myPageLoadAnimationParent;

    [SerializeField]
    RawImage ingHomeScreenImage;

    [SerializeField]
    AnimationCallback ingHomeLoadAnimationParent;

    [SerializeField]
    Text ingTotalLv;

    [SerializeField]
    Button myPageButton;

    [SerializeField]
    Button liveButton;

    [SerializeField]
    Button terminalMyPageButton;

    [SerializeField]
    Button present;

    [SerializeField]
    RawImage presentImage;

    [SerializeField]
    Button pcButton;

    [SerializeField]
    IngHomePcDisplay pcDisplay;

    [SerializeField]
    IngHomePcDisplay pcDisplayPopup;

    [SerializeField]
    IngHomeStickyManager stickyManager;

    [SerializeField]
    IngHomeTrainingMenu trainingMenu;

    [SerializeField]
    Button ingLvButton;

    [SerializeField]
    IngHomeBottomMenuManager bottomMenuManager;

    /// <summary>
    /// Set from the response in initialize and returned through backgroundByFileName, so it is null
    /// until the home data arrives.
    /// </summary>
    string backgroundFileName;

    /// <summary>
    /// Kept so the level button's popup can be filled from the status received at load time.
    /// </summary>
    NetworkModel.IngStatus ingStatus;

    protected override bool isAnimationScene
    {
        get
        {
            return true;
        }
    }

    protected override string backgroundByFileName
    {
        get
        {
            return backgroundFileName;
        }
    }

    void Start()
    {
        var request = makeSceneRequest<NetworkModel.ResIngHomeMain>();
        request.OnSuccess += initialize;
        StartCoroutine(request.Connect());
    }

    void initialize(NetworkModel.ResIngHomeMain res)
    {
        // A parameter is present only when the scene was entered with a screenshot, and this
        // decides both the screenshot setup here and whether the transition animation plays later.
        var loadParam = SingletonMonoBehaviour<SceneManager>.Instance.LoadParameter as IngHomeLoadParameter;
        if (loadParam != null)
        {
            myPageScreenImage.texture = loadParam.ScreenShot;
            myPageScreenImage.rectTransform.sizeDelta = ScreenManager.CurrentResolution;
        }

        backgroundFileName = res.backgroundFileName;
        ingTotalLv.text = res.ingStatus.ingTotalLevel.ToString();

        ingStatus = res.ingStatus;

        trainingMenu.Initialize(res);
        // Children receive initTask so their texture loads join the same queue as the present icon
        // and PC panel.
        bottomMenuManager.Initialize(initTask, res);

        setMyPageButtons();

        liveButton.AddTapSE();
        liveButton.onClick.AddListener(() =>
        {
            SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.LiveSelect);
        });

        initializeForLesson(res.trainingList, (int)res.ticketNum);
        setPresent(res);
        setPcArea(res);
        setIngLvButton();

        SingletonMonoBehaviour<SceneManager>.Instance.ChangeBackParameter(null);

        startTask(() =>
        {
            // Hidden here and shown again in doCallbackAfterShowScene, after any transition
            // animation has finished.
            bottomMenuManager.LeftNode.HideSidePanel(null, true);

            if (loadParam != null)
            {
                myPageLoadAnimationParent.gameObject.SetActive(true);
                // The reveal waits for the animation's finish callback, and the animation object
                // is turned off before it runs.
                myPageLoadAnimationParent.OnFinish += () =>
                {
                    myPageLoadAnimationParent.gameObject.SetActive(false);
                    doCallbackAfterShowScene(res);
                };
            }
            else
            {
                doCallbackAfterShowScene(res);
            }
        });
    }

    void setMyPageButtons()
    {
        myPageButton.AddTapSE();
        myPageButton.onClick.AddListener(() =>
        {
            // マイページに遷移
            SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.MyPage);
        });

        terminalMyPageButton.AddTapSE();
        terminalMyPageButton.onClick.AddListener(() =>
        {
            // 端末を使用したビュー遷移
            InputBlocker.Instance.Block();
            // If the scene load is aborted, this hook releases the blocker; otherwise it is
            // released when the animation finishes.
            SingletonMonoBehaviour<SceneManager>.Instance.OnAbortLoad += InputBlocker.Instance.Release;
            // The screen is captured first so the animation plays over a still image of the home.
            StartCoroutine(GameUtility.CaptureScreen((t) =>
            {
                ingHomeScreenImage.texture = t;
                ingHomeScreenImage.rectTransform.sizeDelta = ScreenManager.CurrentResolution;
                ingHomeScreenImage.gameObject.SetActive(true);
                ingHomeLoadAnimationParent.gameObject.SetActive(true);

                ingHomeLoadAnimationParent.OnFinish += () =>
                {
                    InputBlocker.Instance.Release();
                    SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.MyPage);
                };
            }));
        });
    }

    void setPcArea(NetworkModel.ResIngHomeMain res)
    {
        pcDisplay.SetData(res.pcInfo, initTask);
        pcDisplayPopup.SetData(res.pcInfo, initTask);

        pcButton.AddTapSE();
        pcButton.onClick.AddListener(() =>
        {
            pcDisplayPopup.ToggleShow(true);
        });

        stickyManager.CreateNodes(res.lessonInfoList, initTask);
    }

    void setPresent(NetworkModel.ResIngHomeMain res)
    {
        present.AddTapSE();
        present.onClick.AddListener(() =>
        {
            SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.Present);
        });

        // The icon texture is queued whether or not there is a present; hasPresent only controls
        // visibility.
        initTask.EnqueueLoadTexture(res.presentFileName, (t) =>
        {
            presentImage.texture = t;
        });

        presentImage.gameObject.SetActive(res.hasPresent);
    }

    /// <summary>
    /// ING個人Lvボタンのセットアップを行います。
    /// </summary>
    void setIngLvButton()
    {
        ingLvButton.AddTapSE();
        ingLvButton.onClick.AddListener(() =>
        {
            BasePopUp<IngPlayerInfoPopup>.CreateInstance((popup) =>
            {
                var manager = popup.GetComponentInChildren<IngPlayerInfoPopupManager>();
                // Fills the popup with the status stored in initialize.
                manager.Initialize(ingStatus);

                popup.Show();
            }, PopUpAlphaType.Light);
        });
    }

    void doCallbackAfterShowScene(NetworkModel.ResIngHomeMain res)
    {
        bottomMenuManager.LeftNode.ShowSidePanel(null, false);
        stickyManager.ShowAllSticky();

        // Toggles the training menu open without animation when the character list reports its
        // info bar as showing.
        if (trainingMenu.CharacterListMenu.IsShowInfoBar)
        {
            trainingMenu.ToggleButtons(true);
        }

        // The popups run inside the callback given to the first-view check for this title, so they
        // come after it.
        AdvPlayer.CheckFirstView((int)Title.IngHome, () =>
        {
            // フラグチェックして選択画面経由だったら、チケットポップアップ
            var hasFlag = Player.Instance.GetSession(SessionKey.IngHomeFromItemSelect, false, true);
            if (hasFlag)
            {
                this.ShowLessonTicketPopup(() => { this.showSlotReleasePopup(res); });
            }
            else
            {
                showSlotReleasePopup(res);
            }
        }, true);

        UnityAnalytics.SetAllButtons(gameObject);
    }

    public void ConnectMailList(Action<NetworkModel.ResIngMailMain> callback = null)
    {
        var request = ApiClient.Instance.MakeRequest<NetworkModel.ResIngMailMain>();
        // The callback is optional and is called only on success.
        request.OnSuccess += (res) =>
        {
            if (callback != null)
            {
                callback(res);
            }
        };
        StartCoroutine(request.Connect());
    }
}

/// <summary>
/// Holds the screenshot that initialize shows under the opening animation; it is set once in the
/// constructor.
/// </summary>
public class IngHomeLoadParameter : ISceneLoadParameter
{
    public IngHomeLoadParameter(Texture2D screenShot)
    {
        ScreenShot = screenShot;
    }

    public Texture2D ScreenShot { get; private set; }
}
