/*
 * Controls the battle preparation scene. Start either uses the cached
 * PerforMatchPlayStatus.Instance when no load parameter is given, or requests preparation data for
 * the given rival and builds a new status from the response. initialize resets the round to 1,
 * wires the start button, and sets up both panels and the spy element. With no fight data it plays
 * the opening animation; otherwise it restores the round and panels from the last fight and shows
 * the win marks. Tapping start sends the chosen order and loads the battle animation scene.
 */
using System.Collections.Generic;
using Donuts.Common;
using Donuts.Network;
using UnityEngine.UI;
using UnityEngine;
using NetworkModel;

public class PerforMatchBattleManager : PerforMatchSceneBase
{
    protected override BgmID bgm { get { return BgmID.PerforMatchBattle; } }

    [SerializeField]
    Image stageCounter;

    [SerializeField]
    Button startBtn;

    [SerializeField]
    PerforMatchBattleUnitPanel playerUnitPanel;

    [SerializeField]
    PerforMatchBattleUnitPanel rivalUnitPanel;

    [SerializeField]
    PerforMatchBattleSpyConey spyConey;

    [SerializeField]
    PerforMatchButtonAnimationManager buttonAnime;

    [SerializeField]
    PerforMatchBattleAnimation startAnimation = null;

    [SerializeField]
    AdditiveBlinkerBase vsLogoBlinkBase;

    [SerializeField]
    Sprite[] stageCountImages;

    public long CurRound { get; private set;}

    void Start()
    {
        Player.Instance.DeleteSession(SessionKey.DisableMypageButton);
        var param = SceneManager.Instance.LoadParameter as PerforMatchPreBattleLoadParameters;

        if (param == null)
        {
            initialize(PerforMatchPlayStatus.Instance);
        }
        else
        {
            var request = makeSceneRequest<ResTeamBattlePreparation>(
                new StringParam<long>("rivalId", param.RivalId)
            );
            request.OnSuccess += (res) => {
                // Event CP is updated before the status is built from the same response.
                Player.Instance.EventCP.UpdateForPerforMatch(res.eventCp);
                this.initialize(new PerforMatchPlayStatus(commonData, res));
            };
            StartCoroutine(request.Connect());
        }
    }

    void initialize(PerforMatchPlayStatus status)
    {
        var res = status.BattlePreparation;
        CurRound = 1;

        startBtn.onClick.AddListener(onTapStart);
        startBtn.AddTapSE();
        // The start button stays disabled until ActiveNextButton is called.
        DisableNextButton();
        buttonAnime.Initialize();

        // Image 0 is round 1; updateSceneData may replace it when fight data exists.
        stageCounter.sprite = this.stageCountImages[0];
        this.playerUnitPanel.Initialize(initTask, res, status.UserStatus.team, PerforMatchBattleUnitPanel.User.Player);
        this.rivalUnitPanel.Initialize(initTask, res, res.teamBattleRivalStatus.team, PerforMatchBattleUnitPanel.User.Rival);
        this.spyConey.Initialize(status.UserStatus, res.battleId, res.teamBattleRivalStatus.team);

        if (status.FightData == null)
        {
            this.startAnimation.Initialize();
            this.startTask(() => {
                this.startAnimation.Play();
            });
        }
        else
        {
            this.updateSceneData(status.FightData);
            startTask(() => {
                this.showWinMark(status.FightData);
            });
        }
    }

    void onTapStart()
    {
        var status = PerforMatchPlayStatus.Instance;
        // Copying into a new stack and popping reverses the order in which CardStack enumerates.
        // At least 3 cards are needed, because Pop on an empty Stack throws.
        var stackedBattlers = new Stack<PerforMatchBattleCard>();
        foreach(var card in this.playerUnitPanel.CardStack)
        {
            stackedBattlers.Push(card);
        }
        // Slot 0 is always sent as 0, and slots 1 to 3 hold user card ids in pop order.
        var battleCards = new long[4];
        battleCards[0] = 0;
        for (var i = 1; i <= 3; i++)
        {
            var battler = stackedBattlers.Pop();
            battleCards[i] = battler.UserCardId;
        }
        var request = ApiClient.Instance.MakeRequest<ResTeamBattleFight>(
            new StringParam<long>("battleId", status.BattlePreparation.battleId),
            new ListParam<long>("selectOrderList", battleCards)
        );
        // Fight data is stored before the scene loads, and the same order array is passed along as
        // the load parameter.
        request.OnSuccess += (res) => {
            status.UpdateFightData(res);
            var param = new PerforMatchBattleAnimationLoadParameter(battleCards);
            SceneManager.Instance.LoadScene(Scene.PerforMatchBattleAnimation, param, false);
        };
        StartCoroutine(request.Connect());
    }

    void updateSceneData(ResTeamBattleFight res)
    {
        // The round after the last fight, e.g. nowRound 1 gives CurRound 2 and stage image index
        // 1.
        CurRound = res.nowRound + 1;
        stageCounter.sprite = stageCountImages[CurRound - 1];
        playerUnitPanel.UpdatePanelData(res);
        rivalUnitPanel.UpdatePanelData(res);
        vsLogoBlinkBase.StartBlink(0.25f, 1f);
    }

    /// <summary>
    /// バトル終了時に前回の結果を見た時の自動で出るWINマークの表示
    /// </summary>
    void showWinMark(ResTeamBattleFight res)
    {
        // In round 2 only the side that won the one fight gets a mark. In round 3 both marks are
        // shown, and only the side that won the latest fight animates.
        switch (CurRound)
        {
            case 2 :
                if (res.isVictory)
                {
                    playerUnitPanel.WinMark.gameObject.SetActive(true);
                    playerUnitPanel.PlayWinMarkAnimation();
                }
                else
                {
                    rivalUnitPanel.WinMark.gameObject.SetActive(true);
                    rivalUnitPanel.PlayWinMarkAnimation();
                }
                break;
            case 3 :
                playerUnitPanel.WinMark.gameObject.SetActive(true);
                rivalUnitPanel.WinMark.gameObject.SetActive(true);

                if (res.isVictory)
                {
                    playerUnitPanel.PlayWinMarkAnimation();
                }
                else
                {
                    rivalUnitPanel.PlayWinMarkAnimation();
                }
                break;
            default :
                break;
        }
    }

    public void ActiveNextButton()
    {
        startBtn.interactable = true;
        this.buttonAnime.PlayBothAnimation();
    }

    public void DisableNextButton()
    {
        startBtn.interactable = false;
        this.buttonAnime.HideBothAnimation();
    }
}
