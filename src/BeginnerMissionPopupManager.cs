/*
 * Shows the current beginner mission in a popup and walks the player through claiming its reward.
 * Initialize stores the caller's callbacks, wires the challenge and receive buttons, and fills the
 * view through updatePopupData, which also sets currentMissionMaster and currentReward. A receive
 * tap calls the server, then queues steps on the shared TaskQueue in this order: reward popup,
 * status and level-up update, optional adventure script, and finally the next mission. Those steps
 * read currentMissionMaster and currentReward while they still describe the claimed mission,
 * because only the last step replaces them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Donuts;
using Donuts.Common;
using Donuts.Network;
using NetworkModel;

/// <summary>
/// 初心者ミッションポップアップマネージャ
/// </summary>
public class BeginnerMissionPopupManager : MonoBehaviour
{
    /// <summary>
    /// プログレスバーの幅
    /// </summary>
    private const int GaugeWidth = 480;

    /// <summary>
    /// 背景ファイル名
    /// </summary>
    private const string BackgroundFileName = "mission_beginner_bg.png";
    /// <summary>
    /// Filled from the texture-load callback in Initialize rather than directly.
    /// </summary>
    [SerializeField]
    private RawImage background;
    /// <summary>
    /// 進捗バーマスク
    /// </summary>
    [SerializeField]
    private RectTransform gaugeMask;
    /// <summary>
    /// プログレスバーのそれぞれのミッション
    /// </summary>
    [SerializeField]
    private Text missionClearNum;
    /// <summary>
    /// 説明
    /// </summary>
    [SerializeField]
    private Text missionDescription;
    /// <summary>
    /// 現在の進捗
    /// </summary>
    [SerializeField]
    private Text currentMissionProgress;
    /// <summary>
    /// 報酬アイテム
    /// </summary>
    [SerializeField]
    private AchieveRewardItem item;
    /// <summary>
    /// 挑戦する
    /// </summary>
    [SerializeField]
    private Button challengeButton;
    /// <summary>
    /// 受け取る
    /// </summary>
    [SerializeField]
    private Button receiveButton;
    /// <summary>
    /// 初心者ミッションコールバック
    /// </summary>
    private Action<BeginnerMission> onSetNextMission;
    /// <summary>
    /// 閉じられる
    /// </summary>
    private Action onClose;
    /// <summary>
    /// レベルアップ演出
    /// </summary>
    [SerializeField]
    private LevelUpAnimationManager levelUpAnimation;
    /// <summary>
    /// レベルアップ
    /// </summary>
    private Action onLevelUp;
    /// <summary>
    /// 現在の初心者ミッションのmaster
    /// </summary>
    private MissionBeginnerMaster currentMissionMaster;
    /// <summary>
    /// 現在の報酬
    /// </summary>
    private RewardData currentReward;
    /// <summary>
    /// 経験値であるかどうか
    /// </summary>
    private bool IsExp => (currentMissionMaster.RewardType == 5);
    /// <summary>
    /// イベント情報
    /// </summary>
    private EventInfoForMyPage eventInfo;
    /// <summary>
    /// Shared step queue for the claim sequence; each queued step must call task.Next to let the
    /// following one run, and the final next-mission step does not, so the queue stops there.
    /// </summary>
    TaskQueue task = new TaskQueue();
    /// <summary>
    /// ポップアップの初期化
    /// </summary>
    /// <param name="mission"></param>
    public void Initialize(BeginnerMission mission, EventInfoForMyPage eventInfo, Action<BeginnerMission> onSetNextMission, Action onClose, Action onLevelUp)
    {
        // The texture is assigned inside the callback, so background shows it only once
        // ResourceManager delivers it.
        SingletonMonoBehaviour<ResourceManager>.Instance.LoadTexture(BackgroundFileName, tex => background.texture = tex);

        this.eventInfo = eventInfo;
        this.onSetNextMission = onSetNextMission;
        this.onClose = onClose;
        this.onLevelUp = onLevelUp;

        receiveButton.AddTapSE();
        receiveButton.onClick.AddListener(() => connectReceived());

        challengeButton.AddTapSE();
        challengeButton.onClick.AddListener(() =>
        {
            // Event missions go to the current event's own scene when one was passed in; with a
            // null eventInfo the player sees a no-event message instead of a scene change.
            if (currentMissionMaster.TargetScene == "Event")
            {
                if (eventInfo != null)
                {
                    eventInfo.LoadScene();
                }
                else
                {
                    SimplePopup.OkMessageWindow(MessageID.NoEvent, null);
                }
            }
            else
            {
                ServerCallbackAnalyzer.LoadScene(currentMissionMaster.TargetScene);
            }
        });

        // The view is filled last, after the button listeners exist; a null mission leaves it
        // unfilled.
        updatePopupData(mission);
    }

    /// <summary>
    /// 初心者ミッション結果受取処理
    /// </summary>
    private void connectReceived()
    {
        // The mission id from the master is sent as userMissionId, so the claim is for the mission
        // currently shown.
        var request = SingletonBase<ApiClient>.Instance.MakeRequest<ResBeginnerMissionResult>(new StringParam<long>("userMissionId", currentMissionMaster.MissionId));
        // Steps are only enqueued here and start running at task.Start; the status and adventure
        // steps add nothing to the queue when they do not apply.
        request.OnSuccess += res =>
        {
            showRewardPopup();
            updateUserStatus(res);
            checkAdv();
            setNextMission(res);
            task.Start();
        };
        StartCoroutine(request.Connect());
    }

    /// <summary>
    /// 報酬獲得演出
    /// </summary>
    private void showRewardPopup()
    {
        task.Enqueue(() => {
            BasePopUp<AchieveRewardPopup>.CreateInstance(popup =>
            {
                // An IsExp reward adds an attention message; currentReward still belongs to the
                // claimed mission here because updatePopupData runs only in the last step.
                if (IsExp)
                {
                    popup.UpdateAttention(MessageID.RewardGet);
                }
                popup.SetData(currentReward);
                // The queue advances only when the player closes the reward popup.
                popup.OnClose += task.Next;
                popup.Show();
            }, PopUpAlphaType.Light);
        });
    }

    /// <summary>
    /// ユーザーステータス更新
    /// </summary>
    /// <param name="res"></param>
    private void updateUserStatus(ResBeginnerMissionResult res)
    {
        // Only reward type 5 (IsExp) queues a status step; otherwise the queue goes straight to
        // the following step.
        if (!IsExp) return;

        task.Enqueue(() => {
            // Copies the returned status onto the player's status; a level-up plays the animation
            // and raises onLevelUp, and Next is called right away without waiting for the
            // animation.
            Copier.CopyProperty(res.userStatus, SingletonBase<Player>.Instance.UserStatus);
            if (res.levelUpFlg)
            {
                levelUpAnimation.Play();
                onLevelUp();
            }

            task.Next();
        });
    }
    
    /// <summary>
    /// アドベンチャー会話演出
    /// </summary>
    private void checkAdv()
    {
        // No script means no step is queued.
        if (string.IsNullOrEmpty(currentMissionMaster.AdvScript)) return;

        task.Enqueue(() => {
            // Next is wired both to the player's Finish event and to the third argument of
            // CreateInstance, so the queue moves on through either path.
            AdvPlayer.CreateInstance(currentMissionMaster.AdvScript, player =>
            {
                player.Finish += task.Next;
                player.Play();

            }, task.Next);
        });
    }

    /// <summary>
    /// 次のミッションをセットする
    /// </summary>
    /// <param name="res"></param>
    private void setNextMission(ResBeginnerMissionResult res)
    {
        task.Enqueue(() => {
            // onSetNextMission receives the new mission even when it is null; a null mission then
            // closes the popup, and updatePopupData ignores null, so the view keeps the claimed
            // mission.
            onSetNextMission(res.beginnerMission);
            if (res.beginnerMission == null)
            {
                onClose.Invoke();
            }
            updatePopupData(res.beginnerMission);
        });
    }

    /// <summary>
    /// ポップアップ初期処理
    /// </summary>
    /// <param name="mission"></param>
    private void updatePopupData(BeginnerMission mission)
    {
        // A null mission leaves every text, button and currentMissionMaster unchanged.
        if (mission == null) return;

        currentMissionMaster = MissionBeginnerMaster.GetByPK(mission.missionId);
        bool isAchievement = (mission.achievementNum >= currentMissionMaster.TargetNum);
        // Mission ids are treated as sequence positions: missionId 3 with 5 of 10 done counts 2
        // cleared, and with 10 of 10 done counts 3.
        long missionClearNumInt = isAchievement ? mission.missionId : mission.missionId - 1;
        long maxMission = MasterBase<MissionBeginnerMaster>.Load().Count;

        missionClearNum.text = $"{missionClearNumInt}/{maxMission}";
        // The gauge scales the cleared share of all beginner missions to 480; 2 cleared out of 20
        // gives 2 / 20 * 480 = 48.
        gaugeMask.SetSizeDeltaX(missionClearNumInt / (float)maxMission * GaugeWidth);
        missionDescription.text = currentMissionMaster.Description;
        // Progress is clamped to the target, so 12 achieved against a target of 10 shows 10/10.
        currentMissionProgress.text = $"{Math.Min(mission.achievementNum, currentMissionMaster.TargetNum)}/{currentMissionMaster.TargetNum}";
        currentReward = new RewardData(currentMissionMaster.RewardType, currentMissionMaster.RewardId, currentMissionMaster.RewardNum);
        item.SetData(currentReward);
        // Exactly one of the two buttons is visible: receive once the target is met, challenge
        // before that.
        challengeButton.gameObject.SetActive(!isAchievement);
        receiveButton.gameObject.SetActive(isAchievement);
    }
}
