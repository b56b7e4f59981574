/*
 * Enemy side of the preparation screen, with two modes picked by param.IsUser. User battles show
 * win and lose counts and offer a paid opponent change, while boss battles swap in boss art, list
 * rewards and let the player pick a difficulty. Every UI update is queued on the TaskQueue handed
 * in by the scene: updateData enqueues the base panel setup plus a step for the mode-specific
 * fields. After a change, updateDataWithFade queues a fade-out, the refresh and a replay of the
 * show animation, and the caller then runs the queue with task.Start.
 */
using System;
using Donuts.Network;
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;
using Donuts.Common;
using MessageNS = MessageManager.MessageNS;

public class JackEnemyPanel : JackUnitBasePanel
{
    /// <summary>
    /// Duration, in the units GameUtility.Easing takes, of the fade-out before a refresh.
    /// </summary>
    private const float UIFadeDuration = 0.3f;

    [SerializeField]
    [Header("ユーザーバトル")]
    private Button enemyChangeButton;

    [SerializeField]
    private JackEnemyChangeMenu enemyChangeMenu;

    [SerializeField]
    private Text winCount;

    [SerializeField]
    private Text loseCount;

    [SerializeField]
    [Header("ボスバトル")]
    private Button difficultyChangeButton;

    [SerializeField]
    private RewardIcon[] rewardIcons;

    [SerializeField]
    private Image background;

    [SerializeField]
    private Sprite backBossSprite;

    [SerializeField]
    private Sprite statusBossSprite;

    [SerializeField]
    private Text tag;

    [SerializeField]
    private CanvasGroup[] fadeParts;

    [SerializeField]
    private Button battleButton;

    [SerializeField]
    private Animation readyAnimation;

    [SerializeField]
    private GameObject bossEffect;

    private TaskQueue task;

    private JackBattleLoadParameter param;

    public void Initialize(TaskQueue task, JackBattleLoadParameter param)
    {
        this.task = task;
        this.param = param;
        // This only queues steps; they run when the scene starts the task queue.
        updateData();

        if (param.IsUser)
        {
            enemyChangeButton.transform.parent.gameObject.SetActive(true);
            enemyChangeButton.AddTapSE();
            // param.EnemyInfo is read at tap time, so the menu reflects the latest opponent after
            // a change.
            enemyChangeButton.onClick.AddListener(() => enemyChangeMenu.Show(param.EnemyInfo.userInfo));
            enemyChangeMenu.Initialize(changeEnemyConnection);
        }
        else
        {
            background.color = Color.gray;
            backTeamImage.sprite = backBossSprite;
            statusFrameImage.sprite = statusBossSprite;
            icon.gameObject.SetActive(false);
            tag.text = "BOSS";

            difficultyChangeButton.transform.parent.gameObject.SetActive(true);
            difficultyChangeButton.AddTapSE();
            difficultyChangeButton.onClick.AddListener(() =>
            {
                BasePopUp<JackDifficultySelectPopup>.CreateInstance(popup =>
                {
                    popup.UpdateTitle(MessageID.ButtonLabelDifficultyChange);
                    // The index is remembered before the popup opens so OnClose can tell whether a
                    // different difficulty was picked; closing on the same one does nothing.
                    var preIndex = param.EnemyIndex;
                    popup.SetData(param);
                    popup.OnClose += () =>
                    {
                        if (param.EnemyIndex != preIndex)
                        {
                            Player.Instance.SetSession(SessionKey.JackBossDifficulty, param.EnemyIndex);
                            // The boss effect and the battle button stay hidden until the
                            // ShowAnimation callback turns them back on.
                            bossEffect.gameObject.SetActive(false);
                            battleButton.gameObject.SetActive(false);
                            updateDataWithFade();
                            task.Start();
                        }
                    };
                    popup.Show();
                }, PopUpAlphaType.Light);
            });
        }
    }

    private void updateData()
    {
        var info = param.EnemyInfo.enemyUnitInfo;
        initialize(task, info, info.teamId);

        task.Enqueue(() =>
        {
            if (param.IsUser)
            {
                var userInfo = param.EnemyInfo.userInfo;
                // The change button is enabled only when the server sent a change condition.
                enemyChangeButton.interactable = userInfo.changeCondition != null;
                // D5 pads to five digits, so 42 shows as 00042.
                winCount.text = userInfo.winCount.ToString("D5");
                loseCount.text = userInfo.loseCount.ToString("D5");
            }
            else
            {
                // All reward icons are hidden first, so slots from a previous difficulty do not
                // stay visible; rewardList may not be longer than rewardIcons.
                rewardIcons.ForEach(icon => icon.gameObject.SetActive(false));
                var rewardList = param.EnemyInfo.bossInfo.rewardList;
                if (rewardList != null)
                {
                    for (int i = 0; i < rewardList.Length; i++)
                    {
                        rewardIcons[i].gameObject.SetActive(true);
                        rewardIcons[i].SetData(new RewardData(rewardList[i]));
                    }
                }
            }
            // Every queued step has to call task.Next, or the queue stops at that step.
            task.Next();
        });
    }

    private void updateDataWithFade()
    {
        task.Enqueue(() =>
        {
            // Each eased value r sets alpha to 1 - r, and the queue advances from the easing's end
            // callback.
            StartCoroutine(GameUtility.Easing(UIFadeDuration, r =>
            {
                fadeParts.ForEach(p => p.alpha = 1f - r);
            }, () => task.Next()));
        });
        updateData();
        task.Enqueue(() =>
        {
            // Opacity is restored after the refreshed data and textures have been queued in, and
            // then the entrance animation replays.
            fadeParts.ForEach(p => p.alpha = 1f);
            ShowAnimation();
        });
    }

    private void changeEnemyConnection()
    {
        var req = ApiClient.Instance.MakeRequest<ResJackBattleUserChange>();
        req.OnSuccess += res =>
        {
            // The returned status replaces the player's, the new enemy info is stored and saved,
            // and only then is the panel refreshed.
            Copier.CopyProperty(res.userStatus, Player.Instance.UserStatus);
            param.Data.UpdateEnemyInfo(res.enemyInfo);
            param.Save();

            battleButton.gameObject.SetActive(false);
            updateDataWithFade();
            task.Start();
        };
        StartCoroutine(req.Connect());
    }

    public override void ShowAnimation(Action callback = null)
    {
        // The lambda is appended after any caller callback, so it runs last. It shows the battle
        // button and plays the ready animation, and boss mode also turns on the effect and calls
        // Play(1) instead of PlayDefault.
        callback += () =>
        {
            battleButton.gameObject.SetActive(true);
            if (param.IsUser)
            {
                readyAnimation.PlayDefault();
            }
            else
            {
                bossEffect.gameObject.SetActive(true);
                readyAnimation.Play(1);
            }
        };
        base.ShowAnimation(callback);
    }
}
