/*
 * Builds the live battle top screen once its scene request succeeds. It queues the front overlay
 * texture and the unit panel loading on the initial task queue, wires the difficulty, tutorial and
 * unit edit buttons, and fills the playable count, next reward and side menu from the response's
 * user status. Difficulty buttons start invisible with input blocked. After a half-second delay
 * they become visible and replay their tweens. Input is released when the last button's tween has
 * shown. Choosing a difficulty sends a preparation request and loads the preparation scene with
 * its response.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Donuts;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;
public class LiveBattleTopManager : SceneBase
{
    /// <summary>
    /// Seconds between the response arriving and the difficulty buttons being revealed.
    /// </summary>
    private const float ShowButtonDelay = 0.5f;
    [SerializeField] private RawImage frontUi;
    [SerializeField] private Button[] difficultyButtons;
    [SerializeField] private Button tutorial;
    [SerializeField] private Button unitEdit;
    [SerializeField] private LiveBattleTopUnitPanel unitPanel;
    [SerializeField] private LiveBattlePlayableCounter playableCount;
    [SerializeField] private LiveBattleTopReward rewardPanel;
    [SerializeField] private EventSideMenu sideMenu;
    [SerializeField] private EventRulePopup rulePopup;
    /// <summary>
    /// Stored from the response and opened in the browser when the player accepts the tutorial
    /// popup.
    /// </summary>
    private string tutorialUrl;
    protected override bool isOldDesign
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
    protected override BgmID bgm
    {
        get
        {
            return BgmID.UserBattle;
        }
    }
    protected override string backgroundByFileName
    {
        get
        {
            return "battle_UI_TOP.jpg";
        }
    }

    private void Start()
    {
        var request = this.makeSceneRequest<ResLiveBattleTop>();
        request.OnSuccess += delegate (ResLiveBattleTop res)
        {
            initTask.EnqueueLoadTexture("battle_UI_TOP_front.png", delegate (Texture2D tex)
            {
                frontUi.texture = tex;
                frontUi.SetNativeSize();
            });
            for (int i = 0; i < difficultyButtons.Length; i++)
            {
                // Button order maps to difficulty values from 1 upward: index 0 becomes Difficulty
                // 1, and index 2 becomes Difficulty 3. The local copy gives each listener its own
                // value, because the loop variable is shared.
                var difficulty = (Difficulty)(i + 1);
                difficultyButtons[i].AddTapSE();
                difficultyButtons[i].onClick.AddListener(() => liveBattlePrepareConnection(difficulty));
            }
            // Alpha is zeroed so the buttons stay hidden during the delay before their tweens
            // play.
            difficultyButtons.ForEach(t => t.image.canvasRenderer.SetAlpha(0f));
            InputBlocker.Instance.Block();
            StartCoroutine(GameUtility.WaitSeconds(delegate
            {
                difficultyButtons.ForEach(t => t.image.canvasRenderer.SetAlpha(1f));
                var frames = difficultyButtons.Select(b => b.GetComponent<FrameTween>());
                // Only the last button's tween releases input. frames is a lazy query, so Last and
                // ForEach each run GetComponent again.
                frames.Last().OnShowFinish.AddListener(InputBlocker.Instance.Release);
                frames.ForEach(t => t.ReplayTween());
            }, ShowButtonDelay));
            tutorial.AddTapSE();
            tutorial.onClick.AddListener(showTutorialPopup);
            unitPanel.Initialize(initTask);
            unitEdit.AddTapSE();
            unitEdit.onClick.AddListener(delegate
            {
                SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.UnitEdit);
            });
            playableCount.Initialize((int)res.liveBattleUserStatus.playableCount);
            rewardPanel.Initialize(initTask, res.liveBattleUserStatus.nextReward, (int)res.liveBattleUserStatus.numEventPoint);
            sideMenu.Initialize(res.rewardUrl, string.Empty, res.numRule);
            // Closing the rule popup goes on to offer the tutorial popup.
            rulePopup.OnClose += this.showTutorialPopup;
            tutorialUrl = res.tutorialUrl;
            startTask(null);
        };
        StartCoroutine(request.Connect());
    }
    private void liveBattlePrepareConnection(Difficulty difficulty)
    {
        // The difficulty is sent as a long parameter. This request runs on its own, outside the
        // initial task queue.
        var request = SingletonBase<ApiClient>.Instance.MakeRequest<ResLiveBattlePreparation>(new StringParam<long>("difficulty", (int)difficulty));
        request.OnSuccess += delegate (ResLiveBattlePreparation res)
        {
            var loadParameter = new LiveBattleLoadParameter(res);
            SingletonMonoBehaviour<SceneManager>.Instance.LoadScene(Scene.LiveBattlePreparation, loadParameter);
        };
        StartCoroutine(request.Connect());
    }
    private void showTutorialPopup()
    {
        BasePopUp<SimplePopup>.CreateInstance(delegate (SimplePopup confirmPopup)
        {
            confirmPopup.AddTopInformation(MessageID.LiveBattleTutorial);
            confirmPopup.AddButton(MessageID.ButtonLabelYes, delegate
            {
                Application.OpenURL(tutorialUrl);
            }, MessageID.ButtonLabelNo);
        }, PopUpAlphaType.Light);
    }
}
