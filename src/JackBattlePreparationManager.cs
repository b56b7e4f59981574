/*
 * Sets up the battle preparation scene from the saved JackBattleLoadParameter and sends the battle
 * request once the player confirms. Start reads the load parameter first, because bgm, the panels
 * and every later handler use it. The header, player, enemy, boost and gimmick panels are then
 * filled, and the player and enemy panels queue their setup on the shared initTask, which
 * startTask runs before the show animations. Tapping battle opens a boost popup, and its choice
 * picks the user or boss request type. A successful response clears the saved battle state and
 * loads the battle scene.
 */
using UnityEngine;
using UnityEngine.UI;
using NetworkModel;
using Donuts.Common;
using MessageNS = MessageManager.MessageNS;

public partial class JackBattlePreparationManager : JackSceneBase
{
    [SerializeField]
    private JackTeamIconHeader header;

    [SerializeField]
    private JackPlayerPanel playerPanel;

    [SerializeField]
    private JackEnemyPanel enemyPanel;

    [SerializeField]
    private JackBoostPanel boostPanel;

    [SerializeField]
    private JackBattleGimmickButton gimmickButton;

    [SerializeField]
    private Button battleButton;

    /// <summary>
    /// Reads param, so it only yields a value after Start has assigned param.
    /// </summary>
    protected override BgmID bgm { get { return param.IsUser ? BgmID.JackUser : BgmID.JackBoss; } }

    private JackBattleLoadParameter param;

    void Start()
    {
        param = SceneManager.Instance.LoadParameter as JackBattleLoadParameter;
        // The mypage button stays disabled for the whole of preparation; goBattle deletes this
        // session flag only after a successful battle request.
        Player.Instance.SetSession(SessionKey.DisableMypageButton, true);

        Player.Instance.EventCP.UpdateForJack(param.Data.boost);

        header.SetHeader(param.Data.teamId);
        playerPanel.Initialize(initTask, param.Data.teamId);
        enemyPanel.Initialize(initTask, param);
        boostPanel.Initialize();
        gimmickButton.Initialize();

        // On recovery the boost's properties are copied into param.Data.boost and the parameter is
        // saved, so a later load of this scene starts from the recovered boost.
        boostPanel.OnRecover += (boost =>
        {
            Copier.CopyProperty(boost, param.Data.boost);
            param.Save();
        });

        battleButton.onClick.AddListener(showBoostConsumePopup);

        startTask(() =>
        {
            // NOTE:
            // これを実行してからInputBlockerを掛けるとViewのプロパティ「IsTouchable」に値が反映されないバグが発生する
            // 現状回避策としてお互いのshowAnimationから排他になるように実行している
            playerPanel.ShowAnimation();
            enemyPanel.ShowAnimation();
        });
    }

    private void showBoostConsumePopup()
    {
        SoundManager.Instance.PlaySE(SE.ButtonTap);

        // The cast gives the conditional one delegate type: user battles expect
        // ResJackBattleUserResult, boss battles ResJackBattleBossResult, and both go through the
        // same generic request method.
        System.Action<bool> onStartBattle = param.IsUser ? (System.Action<bool>)startBattleConnection<ResJackBattleUserResult> : startBattleConnection<ResJackBattleBossResult>;

        BasePopUp<BoostConsumeSelectPopup>.CreateInstance(popup =>
        {
            var select = popup.GetComponentInChildren<BoostConsumeSelect>();
            // The third callback hooks OnClose before hiding, so the boost recovery popup opens
            // only after this popup has finished closing.
            select.Initialize(boostPanel.CurrentBoostNum, onStartBattle, () =>
            {
                popup.OnClose += boostPanel.ShowRecoveryPopup;
                popup.Hide();
            });
            popup.Show();
        }, PopUpAlphaType.Light);
    }

    /// <summary>
    /// Sends the battle against the prepared opponent: the server keeps the user opponent from the
    /// preparation (or the last change), a boss is named by its party (the chosen difficulty).
    /// useBoost spends one boost on the battle; the gimmicks picked (0: none) are paid for with money
    /// and raise the unit's attack and HP.
    /// </summary>
    private void startBattleConnection<T>(bool useBoost) where T : ResJackBattleUserResult
    {
        // The boost flag and both gimmick ids are always sent; only boss battles add a party id
        // below.
        var elements = new System.Collections.Generic.List<Donuts.Network.IParamElement> {
            new Donuts.Network.StringParam<bool>("useBoost", useBoost),
            new Donuts.Network.StringParam<long>("atkGimmickId", gimmickButton.AtkGimmickId),
            new Donuts.Network.StringParam<long>("hpGimmickId", gimmickButton.HpGimmickId)
        };
        if (!param.IsUser)
        {
            elements.Add(new Donuts.Network.StringParam<long>("bossPartyId", param.EnemyInfo.bossInfo.bossPartyId));
        }
        var request = Donuts.Network.ApiClient.Instance.MakeRequest<T>(elements.ToArray());
        request.OnSuccess += goBattle;
        StartCoroutine(request.Connect());
    }

    /// <summary>
    /// Removes the saved battle status and the mypage-button session, applies the user status and
    /// boost from the response, and then loads the battle scene with the response wrapped in a
    /// BattleLoadParameter.
    /// </summary>
    private static void goBattle<T>(T resultRes) where T : ResJackBattleUserResult
    {
        IsFirstShow(FirstShowType.GetPoint);
        SaveManager.DeleteKey(SaveKey.JackBattleStatus);
        SaveManager.Save();
        Player.Instance.DeleteSession(SessionKey.DisableMypageButton);

        // Both are applied before the scene change, so the battle scene starts from the values the
        // server returned.
        resultRes.battle.result.userStatus.Apply();
        Player.Instance.EventCP.UpdateForJack(resultRes.boost);

        var param = new BattleLoadParameter(resultRes, BattleManager.Type.Jack);

        SceneManager.Instance.LoadScene(Scene.Battle, param, false, false);
    }
}
